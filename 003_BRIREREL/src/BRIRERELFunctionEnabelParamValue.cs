/*
 * Keeps a list of function-type and enable-flag pairs as one JSON parameter value, and
 * SetFunctionEnable updates an entry in place or adds a new one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
public class BRIRERELFunctionEnableInfo
{
    [JsonProperty]
    public BRIRERELRmEnableFunctionType id;

    [JsonProperty]
    public bool enable;
}

public class BRIRERELFunctionEnableParamValue : BRIRERELParamValue {
  [JsonProperty]
	public List<BRIRERELFunctionEnableInfo> list {get;set;}

  /// <summary>
  /// Sets the first entry whose id matches and returns at once; only when no entry matches does it
  /// append, so repeated calls for one function add no duplicates. list must not be null.
  /// </summary>
  public void SetFunctionEnable(BRIRERELRmEnableFunctionType function, bool enable){
    foreach(var item in list){
      if(item.id == function){
        item.enable = enable;
        return;
      }
    }
    var info = new BRIRERELFunctionEnableInfo();
    info.id = function;
    info.enable = enable;
    list.Add(info);
  }

  public BRIRERELFunctionEnableParamValue():base(){
		this.list = new List<BRIRERELFunctionEnableInfo>();
	}
}
}
