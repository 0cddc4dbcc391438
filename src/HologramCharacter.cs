/*
 * The speakers of hologram and subtitle lines, named by the short codes in their voice-over keys
 * (Bal in "Lvl0-Bal10"). (int)character indexes Hologram.characters, so the portraits must be
 * given in this order.
 */
public enum HologramCharacter
{
	Can,
	Phi,
	Per,
	Dof,
	Bal,
	Isa,
	Mon,
	Frb
}
