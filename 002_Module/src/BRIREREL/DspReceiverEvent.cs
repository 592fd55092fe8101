/*
 * Declares a single receiver event, GetDspPath, with value 0.
 */
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using BRIRERELProtocol;
using UnityEngine;
using Base.CONTROL;
namespace BRIREREL
{
	public enum DspReceiverEvent
	{
		GetDspPath
	}
}
