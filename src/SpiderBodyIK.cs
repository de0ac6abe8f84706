/*
 * Declares a component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class SpiderBodyIK : MonoBehaviour
{	
}
