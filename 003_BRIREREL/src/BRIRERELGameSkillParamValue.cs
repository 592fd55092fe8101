/*
 * Defines two skill records: one with a numeric ID and cooldown, and a custom one described by
 * index, GUID and name strings. The param value wraps a list of custom records, which its
 * constructor creates empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
	public class BRIRERELSkillInfo
	{
		[JsonProperty]
		public int skillID{get;set;}

		[JsonProperty]
		public int skillCD{get;set;}
	}
	public class BRIRERELCustomSkillInfo
	{
		[JsonProperty]
		public string skillIndex {get;set;}

		[JsonProperty]
		public string skillGuid {get;set;}

		[JsonProperty]
		public string skillName {get;set;}
	}

	public class BRIRERELCustomSkilInfoParamValue:BRIRERELParamValue
	{
		[JsonProperty]
		public List<BRIRERELCustomSkillInfo> list{get;set;}
		public BRIRERELCustomSkilInfoParamValue():base(){
			this.list = new List<BRIRERELCustomSkillInfo>();
		}
	}
}
