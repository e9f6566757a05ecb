/*
 * Holds one unlock condition for an item: its type, description text and required value, plus a
 * current progress value. Both branches of the setter, and Sync, simply store the value.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardCondition
{
    [HideInInspector]
    public GameEngineItemDefinition item;
    public RewardConditionType      rewardConditionType;
    public string                   unlockDescriptionText;
    public int                      valueRequired;

    
    private int                     _valueCurrent;

    public int valueCurrent
    {
        get
        {
            return _valueCurrent;
        }
        set
        {
            if (_valueCurrent != value)
            {
                _valueCurrent   = value;
            }
            else
            {
               _valueCurrent   = value;
            }
        }
    }

    /// <summary>
    /// Writes the backing field directly rather than going through the property setter.
    /// </summary>
    public void Sync(int value_)
    {
        _valueCurrent = value_;
    }
}//EOC
