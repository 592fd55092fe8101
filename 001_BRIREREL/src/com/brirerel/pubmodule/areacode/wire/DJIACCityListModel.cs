/*
 * protobuf-net contract for the city list file that readCityFileKD loads into its KD-tree: a
 * single repeated field 1 of DJIACCityModel entries.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace com.brirerel.pubmodule.areacode.wire
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DJIACCityListModel")]
    public class DJIACCityListModel : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Created here and never null, so readCityFileKD can iterate it after a successful parse
        /// without a null check.
        /// </summary>
        private readonly List<DJIACCityModel> _CityList = new List<DJIACCityModel>();
        global::ProtoBuf.IExtension extensionObject;

        public DJIACCityListModel()
        {
        }
        
        [global::ProtoBuf.ProtoMember(1, Name = @"CityList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<DJIACCityModel> CityList
        {
            get { return _CityList; }
        }
        
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
