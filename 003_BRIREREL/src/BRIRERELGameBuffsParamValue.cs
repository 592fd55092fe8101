using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
	public class BRIRERELGameBuffsParamValue : BRIRERELParamValue
	{
		/// <summary>
		/// Has no default list, so Buffs is null until it is set or deserialized.
		/// </summary>
		[JsonProperty]
		public List<BRIRERELBuffInfoParamValue> Buffs
		{
			get;
			set ;
		}
	}
}
