/*
 * protobuf-net contract for one polygon vertex, with required integer lat in field 1 and lng in
 * field 2.
 */
using ProtoBuf;

namespace com.brirerel.pubmodule.areacode.wire
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DJIACLatLngPair")]
    public class DJIACLatLngPair : global::ProtoBuf.IExtensible
    {
        private int _lat;
        private int _lng;
        global::ProtoBuf.IExtension extensionObject;
        
        public DJIACLatLngPair() {}

        /// <summary>
        /// pointInPolygon compares these values with coordinates from DJIACUtil.transGPS, so they
        /// must be stored in millionths of a degree.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"lng", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int lng
        {
            get { return _lng; }
            set { _lng = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
