/*
 * Holds one output message with its info type, its level and its text content as JSON properties.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
	public class BRIRERELScratchOutputInfoParamValue : BRIRERELParamValue {

		[JsonProperty]
		public BRIRERELScratchInfoType infoType
		{
			get;
			set;
		}

		[JsonProperty]
		public BRIRERELScratchInfoLevel infoLevel
		{
			get;
			set;
		}

		[JsonProperty]
		public string infoContent
		{
			get;
			set;
		}
	}
}
