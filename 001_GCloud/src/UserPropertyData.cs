/*
 * Holds one numeric user property, keyed by a string, and turns changes of its value into
 * notifications. The Value setter compares the new number with the last one it announced. Only
 * when they differ does it run the per-key handler, raise the per-key EventCenter event and record
 * the new number as announced. SetupConfig maps the key to an image ID, an event name, and an
 * optional formatter, handler or description. The text properties build localization keys from the
 * same key.
 */
using System;
using LitJson;
using UnityEngine;

public class UserPropertyData {

    /// <summary>
    /// Stored number; it is public, so writing it directly skips every notification until the next
    /// Value assignment or ResumeValue.
    /// </summary>
    public long realValue;

    /// <summary>
    /// Last value announced to listeners; the setter compares against it so that assigning the same
    /// number again stays silent.
    /// </summary>
    private long _valueOnShow;

    public string propertyKey;

    private string _description;

    private String _changeValueEventName;

    private Action<long> _onValueChangeHandler;

    private ValueShowFormatDelegate _valueShowFormat;

    private int _imageID;

    private delegate string ValueShowFormatDelegate(long value);

    public long Value {
        get {
            return realValue;
        }
        set {
            realValue = value;
            // realValue is already updated here while _valueOnShow still holds the old number, so
            // the handler sees both; e.g. money shown at 100 and set to 250 records a gain of 150.
            if (_valueOnShow != realValue) {
                if (_onValueChangeHandler != null) {
                    _onValueChangeHandler(value);
                }
                // Keys that SetupConfig gives no event name, such as vip and piece, skip the
                // broadcast.
                if (!string.IsNullOrEmpty(_changeValueEventName)) {
                    EventCenter.Invoke(_changeValueEventName, realValue);
                }
                _valueOnShow = realValue;
            }
        }
    }

    public int ValueInt {
        get {
            // Narrowing cast; in C#'s default unchecked context, values beyond int range wrap.
            return (int)Value;
        }
    }

    public string ValueText {
        get {
            // Only money and diamond get a formatter in SetupConfig; other keys print the raw
            // number.
            if (_valueShowFormat != null) {
                return _valueShowFormat(Value);
            } else {
                return Value.ToString();
            }
        }
    }

    public int ImageID {
        get {
            return _imageID;
        }
        private set {
            _imageID = value;
        }
    }

    public void ResumeValue() {
        // Re-runs the setter on the stored number, so a change written straight to realValue gets
        // announced; the event below then fires again whether or not the setter fired.
        Value = realValue;
        EventCenter.Invoke(_changeValueEventName, Value);
    }

    public Sprite IconSprite {
        get {
            return Global.assets.rewardAssets.get(propertyKey);
        }
    }

    public string NameForShop {
        get {
            return Language.GetText("UI.shop.name." + propertyKey);
        }
    }

    public string PropertyName {
        get {
            return Language.GetText("PropName." + propertyKey);
        }
    }

    public string DescriptionForShop {
        get {
            return Language.GetText("UI.shop.desc." + propertyKey);
        }
    }

    public string PropertyDescription {
        get {
            // _description is set only for dungeongun, from its quick-buy text, when SetupConfig
            // runs.
            if (!string.IsNullOrEmpty(_description)) {
                return _description;
            } else {
                return Language.GetText("UI.actionBonusExplain." + propertyKey);
            }
        }
    }

    public UserPropertyData() {

    }

    public UserPropertyData(JsonData json, string key) {
        propertyKey = key;
        // Runs before SetupConfig, so no handler or event name exists yet and loading stays
        // silent, while _valueOnShow takes the loaded number; a missing key yields 0.
        Value = JsonUtils.GetLong(json, propertyKey, 0);
        SetupConfig();
    }

    protected void SetupConfig() {
        switch (propertyKey) {
            case "heart":
                ImageID = 202;
                _changeValueEventName = "HeartChanged";
                break;
            case "fish":
                ImageID = 203;
                _changeValueEventName = "FishChanged";
                break;
            case "speaker":
                ImageID = 205;
                _changeValueEventName = "ChatHornChange";
                break;
            case "vip":
                ImageID = 204;
                break;
            case "tongjiling":
                ImageID = 201;
                _changeValueEventName = "OnWantedCountChange";
                break;
            case "money":
                ImageID = 1;
                _changeValueEventName = "MoneyChanged";
                // Counts only increases toward the getMoney mission, measured from the previously
                // shown amount; decreases record nothing.
                _onValueChangeHandler = (newValue) => {
                    if (newValue > _valueOnShow) {
                        DailyTaskModule.RecordMainMission("getMoney", newValue - _valueOnShow, string.Empty);
                    }
                };
                _valueShowFormat = Utils.FormatNum;
                break;
            case "tili":
                ImageID = 199;
                _changeValueEventName = "EnergyChanged";
                break;
            case "summon":
                ImageID = 206;
                _changeValueEventName = "SummonChanged";
                break;
            case "dungeongun":
                ImageID = 207;
                _changeValueEventName = "ShellChanged";
                _description = Language.GetText("UI.quickBuy." + propertyKey);
                break;
            case "diamond":
                ImageID = 301;
                _changeValueEventName = "DiamondChanged";
                _valueShowFormat = Utils.FormatNum;
                break;
            case "piece":
                ImageID = 210;
                break;
            case "miniShield":
                ImageID = 211;
                _changeValueEventName = "MiniShieldChanged";
                break;
            case "broken":
                ImageID = 212;
                _changeValueEventName = "BrokenChanged";
                break;
            case "snowBall":
                ImageID = 213;
                _changeValueEventName = "ShotBirdChanged";
                break;
            case "magicBottle":
                ImageID = 214;
                _changeValueEventName = "MagicStickChanged";
                break;
            case "mercy":
                ImageID = 217;
                _changeValueEventName = "FunProp_MercyChanged";
                break;
            case "police":
                ImageID = 216;
                _changeValueEventName = "FunProp_PoliceChanged";
                break;
            case "umbrella":
                ImageID = 217;
                _changeValueEventName = "FunProp_ProtectChanged";
                break;
            case "powPic":
                ImageID = 210;
                _changeValueEventName = "PowPicChanged";
                break;
            // Unknown keys get image 0 and no event, handler or formatter.
            default:
                ImageID = 0;
                break;
        }
    }
}
