/*
 * A switch output for a portal: status is true while it is toggled on. Dimensionator reads it to
 * show red and to reopen after closing.
 */
public class PortalTrigger : ToggleableScript
{
	public bool status;

	public override void OnToggleOn(int tag)
	{
		status = true;
	}

	public override void OnToggleOff(int tag)
	{
		status = false;
	}
}
