/// <summary>
/// Song entry holding a display name and its diamond unlock cost.
/// </summary>
public class Song
{
	public string name { get; set; }

	public int reqDiamond { get; set; }
}
