/*
 * Defines chassis mode, wheel speed, claw and config parameter values. The claw value alone packs
 * its two fields into one number instead of JSON.
 */
using System;
using BRIREREL;
using Newtonsoft.Json;

public class BRIRERELChassisModeParamValue : BRIRERELParamValue {
  [JsonProperty]
  public ChassisMode current_mode;
}

public class BRIRERELChassisWheelSpeedParamValue : BRIRERELParamValue {
  [JsonProperty]
  public Int32 wheelSpeedRightFront;
  [JsonProperty]
  public Int32 wheelSpeedLeftFront;
  [JsonProperty]
  public Int32 wheelSpeedLeftRear;
  [JsonProperty]
  public Int32 wheelSpeedRightRear;
  public BRIRERELChassisWheelSpeedParamValue() {
    this.wheelSpeedRightFront = 0;
    this.wheelSpeedLeftFront = 0;
    this.wheelSpeedLeftRear = 0;
    this.wheelSpeedRightRear = 0;
  }
}

public class BRIRERELClawControlParamValue : BRIRERELParamValue {
  [JsonProperty]
  public UInt16 OpenAndClose;
  [JsonProperty]
  public UInt16 UpAndDown;


  public BRIRERELClawControlParamValue() : base(){
    // Changes EncodeType from the base default String to Number, and EncodeNumber below supplies
    // the number.
    this.EncodeType = BRIRERELParamValueType.Number;
  }

  /// <summary>
  /// Puts UpAndDown in bits 16–31 and OpenAndClose in bits 0–15; for example UpAndDown 2 and
  /// OpenAndClose 5 give 0x20005, which is 131077.
  /// </summary>
  public override UInt64 EncodeNumber(){
    return (UInt64)UpAndDown <<16 | OpenAndClose;
  }
}

public class DJIMCConfigParamValue : BRIRERELParamValue {
  [JsonProperty]
  public float defaultValue;
  [JsonProperty]
  public float minValue;
  [JsonProperty]
  public float maxValue;
}
