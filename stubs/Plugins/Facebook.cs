// Stand-in for the Facebook SDK (sign-in): a plain stand-in written from the game's calls; nobody is logged in.
public class FBResult
{
	public string Text { get; set; }
	public string Error { get; set; }
}

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
}
