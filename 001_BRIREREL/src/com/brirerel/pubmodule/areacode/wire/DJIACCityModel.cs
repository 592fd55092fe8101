/*
 * protobuf-net contract for one city point: a required ac string and required integer lat and lng,
 * in fields 1 to 3.
 */
using ProtoBuf;


namespace com.brirerel.pubmodule.areacode.wire
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DJIACCityModel")]
    public class DJIACCityModel : global::ProtoBuf.IExtensible
    {
        private string _ac;
        private int _lat;
        private int _lng;
        global::ProtoBuf.IExtension extensionObject;
        
        public DJIACCityModel() {}
        
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ac", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string ac
        {
            get { return _ac; }
            set { _ac = value; }
        }

        /// <summary>
        /// TwosComplement writes plain varints rather than zigzag. readCityFileKD puts lat and lng
        /// in the same tree as DJIACUtil.transGPS output, so they must be stored at the same scale
        /// of millionths of a degree.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"lat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"lng", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
