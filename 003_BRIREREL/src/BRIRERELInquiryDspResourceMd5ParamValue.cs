/*
 * Builds the MD5 inquiry for a program's resources. It sends the program guid, one resource type
 * and the fileID-to-MD5 list the app holds, so the robot's match answers show which files still
 * need sending.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Asks which of the program's resources of one type the robot already holds.
    /// </summary>
    public class BRIRERELInquiryDspResourceMd5ParamValue : BRIRERELParamValue
    {
        /// <summary>
        /// Only custom audio (value 1) is named; the default value 0 matches no member.
        /// </summary>
        public enum EResourceType
        {
            customAudio = 1,
        }

        [JsonProperty]
        public string guid
        {
            get;
            set;
        }

        [JsonProperty]
        public EResourceType type
        {
            get;
            set;
        }

        [JsonProperty]
        public List<BRIRERELDspResourceMd5Struct> resList
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves guid null, type 0 and resList null, to be filled in by the caller or by
        /// deserialization.
        /// </summary>
        public BRIRERELInquiryDspResourceMd5ParamValue()
        {
        }

        /// <summary>
        /// The list is stored by reference, so changes the caller makes to it later show up in what
        /// is serialized.
        /// </summary>
        public BRIRERELInquiryDspResourceMd5ParamValue(string guid, EResourceType type, List<BRIRERELDspResourceMd5Struct> resList)
        {
            this.guid = guid;
            this.type = type;
            this.resList = resList;
        }
    }
}
