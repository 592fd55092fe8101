/*
 * protobuf-net contract for one polygon of a border, stored as a repeated field 1 of vertices.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace com.brirerel.pubmodule.areacode.wire
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DJIACPolygonList")]
    public class DJIACPolygonList : global::ProtoBuf.IExtensible
    {

        /// <summary>
        /// Order matters: pointInPolygon joins consecutive vertices and closes the ring from the
        /// last vertex back to the first. The list is get-only and never null.
        /// </summary>
        private readonly List<DJIACLatLngPair> _pointList = new List<DJIACLatLngPair>();
        global::ProtoBuf.IExtension extensionObject;

        public DJIACPolygonList() {}

        [global::ProtoBuf.ProtoMember(1, Name = @"pointList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<DJIACLatLngPair> pointList
        {
            get { return _pointList; }
        }
        
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
