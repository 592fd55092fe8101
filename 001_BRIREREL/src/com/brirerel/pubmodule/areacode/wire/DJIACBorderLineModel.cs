/*
 * protobuf-net contract for one border file: a required ac string in field 1 and a list of
 * polygons in field 2, tested by getIsInByGPSAndBorderLine. Fields not known to the contract are
 * kept in extensionObject through IExtensible.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace com.brirerel.pubmodule.areacode.wire
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DJIACBorderLineModel")]
    public class DJIACBorderLineModel : global::ProtoBuf.IExtensible
    {
        private string _ac;
        /// <summary>
        /// Get-only and created here, so deserialization adds into this list instead of replacing
        /// it, and the list is never null.
        /// </summary>
        private readonly List<DJIACPolygonList> _polygonList = new List<DJIACPolygonList>();
        global::ProtoBuf.IExtension extensionObject;

        public DJIACBorderLineModel() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ac", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string ac
        {
            get { return _ac; }
            set { _ac = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"polygonList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<DJIACPolygonList> polygonList
        {
            get { return _polygonList; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
