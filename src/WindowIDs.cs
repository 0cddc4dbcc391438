/*
 * Hands out GUI window ids, so windows of different scripts never share one.
 */
public class WindowIDs {

	// Starts high, clear of any small id written in by hand.
	static int next = 1000;

	public static int FetchID()
	{
		return next++;
	}
}
