/*
 * Wraps a list of buff entries as one parameter value. The list starts empty before JSON fills it.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
	public class BRIRERELGameBuffsParamValue : BRIRERELParamValue
	{
		[JsonProperty]
		public List<BRIRERELBuffInfoParamValue> Buffs
		{
			get;
			set ;
		} = new List<BRIRERELBuffInfoParamValue>();
	}
}
