using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UpgradeConfig
{
    public int level;
    public float required;
    public float max;
    public float intervalVal;
    public float increaseVal;
    public float unlockMney;

    public int age;

    public Sprite icon;
    public int maxEnergy;
    public Sprite stand;
    public string name;
    public RuntimeAnimatorController playController;
    public UpgradeExtData[] extData;
}

[Serializable]
public class UpgradeExtData
{
    public string key;
    public string val;
    public Sprite sprite;
}

/// <summary>
/// Indexes upgradeConfigs by level, or by name when isExt is set; only one dictionary is ever
/// built, so the other lookup family throws on its null dictionary.
/// </summary>
public class UpgradeManager : MonoBehaviour {

    public bool isExt;

    [SerializeField]
    private UpgradeConfig[] upgradeConfigs;

    private Dictionary<int, UpgradeConfig> upgradeDict;

    private Dictionary<string, UpgradeConfig> nameDict;

    /// <summary>
    /// Builds the lookup table.
    /// </summary>
	public void  Start(){
        // On a duplicate key the first config wins and later ones are only logged.
        if (isExt == false)
        {
            upgradeDict = new Dictionary<int, UpgradeConfig>();
            foreach (var config in upgradeConfigs)
            {
                if (!upgradeDict.ContainsKey(config.level))
                {
                    upgradeDict.Add(config.level, config);
                }
                else
                {
                    Debug.LogWarning(string.Format("Duplicate level found: {0}", config.level));
                }
            }
        }
        if (isExt == true)
        {
            nameDict = new Dictionary<string, UpgradeConfig>();
            foreach (var config in upgradeConfigs)
            {
                if (!nameDict.ContainsKey(config.name))
                {
                    nameDict.Add(config.name, config);
                }
                else
                {
                    // The warning prints the level even though the clash is on name.
                    Debug.LogWarning(string.Format("Duplicate level found: {0}", config.level));
                }
            }
        }
    }

    /// <summary>
    /// Gets the required.
    /// </summary>
    /// <returns>The required.</returns>
    /// <param name="level">Level.</param>
    public float GetRequiredForLevel(int level)
    {
        // Every level getter returns a fallback on a missing level instead of throwing; callers
        // must treat the fallback as a sentinel.
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.required;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            // -1 marks a missing level; real values are not checked against it.
            return -1;
        }
    }

    /// <summary>
    /// Gets the max.
    /// </summary>
    /// <returns>The max.</returns>
    /// <param name="level">Level.</param>
    public float GetMaxForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.max;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return -1;
        }
    }

    /// <summary>
    /// Gets the interval.
    /// </summary>
    /// <returns>The interval.</returns>
    /// <param name="level">Level.</param>
    public float GetIntervalForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.intervalVal;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return -1;
        }
    }

    /// <summary>
    /// Gets the increase.
    /// </summary>
    /// <returns>The increase.</returns>
    /// <param name="level">Level.</param>
    public float GetIncreaseForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.increaseVal;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return -1;
        }
    }

    /// <summary>
    /// Determines whether this instance is max level for the specified level.
    /// </summary>
    /// <returns><c>true</c> if this instance is max level for the specified level; otherwise, <c>false</c>.</returns>
    /// <param name="level">Level.</param>
    public bool IsMaxLevelForLevel(int level)
    {
        // A level with required of zero or less counts as the last level.
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.required <= 0;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            // A missing level also counts as max, so the upgrade stops rather than failing.
            return true; // 视为最大等级
        }
    }

    /// <summary>
    /// Gets the unlock money for level.
    /// </summary>
    /// <returns>The unlock money for level.</returns>
    /// <param name="level">Level.</param>
    public float GetUnlockMoneyForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.unlockMney;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            // A huge price keeps a missing level locked.
            return 9999999; // 默认不可解锁
        }
    }


    public int GetAgeForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.age;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return 99; // 默认不可解锁
        }
    }

    /// <summary>
    /// Gets the icon for level.
    /// </summary>
    /// <returns>The icon for level.</returns>
    /// <param name="level">Level.</param>
    public Sprite GetIconForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.icon;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return null;
        }
    }

    /// <summary>
    /// Gets the max energy for level.
    /// </summary>
    /// <returns>The max energy for level.</returns>
    /// <param name="level">Level.</param>
    public int GetMaxEnergyForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.maxEnergy;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            // 100 is used as the energy cap when the level is missing.
            return 100;
        }
    }

    /// <summary>
    /// Gets the stand for level.
    /// </summary>
    /// <returns>The stand for level.</returns>
    /// <param name="level">Level.</param>
    public Sprite GetStandForLevel(int level)
    {
        UpgradeConfig config;
        if (upgradeDict.TryGetValue(level, out config))
        {
            return config.stand;
        }
        else
        {
            Debug.LogError(string.Format("No config found for level {0}", level));
            return null; 
        }
    }

    /// <summary>
    /// Gets the value of the ext.
    /// </summary>
    /// <returns>The ext value.</returns>
    /// <param name="name">Name.</param>
    /// <param name="key">Key.</param>
    /// <param name="defVal">Def value.</param>
    public string GetExtValue(string name,string key,string defVal)
    {
        UpgradeConfig config;
        // Returns the first entry matching key; an unknown name or key gives defVal. extData must
        // not be null.
        if (nameDict.TryGetValue(name, out config))
        {
            foreach(var item in config.extData)
            {
                if(item.key == key)
                {
                    return item.val;
                }
            }
        }
        return defVal;
    }

    public Sprite GetExtSprite(string name, string key)
    {
        UpgradeConfig config;
        if (nameDict.TryGetValue(name, out config))
        {
            foreach (var item in config.extData)
            {
                if (item.key == key)
                {
                    return item.sprite;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the animation controller for name.
    /// </summary>
    /// <returns>The animation controller for name.</returns>
    /// <param name="name">Name.</param>
    public RuntimeAnimatorController  GetAnimationControllerForName(string name)
    {
        UpgradeConfig config;
        if (nameDict.TryGetValue(name, out config))
        {
            return config.playController;
        }
        else
        {
            Debug.LogError("No playAnimator config found for level " + name);
            return null; // 默认返回null，表示没有对应的AnimatorController
        }
    }
}
