/*
 * On start, passes its own transform to BotFixer.FixPatrol.
 */
using UnityEngine;

public class PatrolBotCombine : Script
{

	public void Start () {

        BotFixer.FixPatrol(transform);
	}
}
