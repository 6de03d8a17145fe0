/*
 * Slides infoPanel from a reset position at y 1400 to the origin each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class TopDownAnim : MonoBehaviour {

	public RectTransform infoPanel;
	
	private Vector2 targetPos = Vector2.zero;
	// Use this for initialization
	void OnEnable()
	{
		StartCoroutine(ShowPanel());
	}

	void OnDisable()
	{
		infoPanel.anchoredPosition = new Vector2(0, 1400);
	}

	IEnumerator ShowPanel()
	{
		float t = 0;
		while (t < 0.7f)
		{
			// t grows by 2 per second, so the slide stops after about 0.35 s.
			t += Time.deltaTime / 0.5f;
			infoPanel.anchoredPosition = Vector2.Lerp(infoPanel.anchoredPosition, targetPos, t);
			yield return null;
		}
	}
}
