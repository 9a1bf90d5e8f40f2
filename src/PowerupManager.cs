/*
 * A singleton front for powerup unlocks, each stored as a boolean in SaveMgr under the powerup's
 * name. If Instance is read before any manager has run Awake, it creates one on a new GameObject
 * and logs a message. Awake replaces the stored instance with itself.
 */
using UnityEngine;
using System.Collections.Generic;

class PowerupManager : MonoBehaviour
{
    private static PowerupManager instance;
    public static PowerupManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Powerup Manger");
                instance = go.AddComponent<PowerupManager>();
                Debug.Log("Trying to access powerup manager when no instance of it exists");
            }

            return instance;
        }
        set
        {
            instance = value;
        }
    }

    private Dictionary<string, bool> powerups;

    public string[] powerupNames;

    private void Awake()
    {
        Instance = this;
    }

    public void EnablePowerup(string powerupName)
    {
        SaveMgr.Instance.SetBool(powerupName, true);
    }

    public bool Enabled(string powerupName)
    {
        // Names never stored read as locked.
        return SaveMgr.Instance.GetBool(powerupName, false);
    }

    [ContextMenu("Reset All")]
    public void resetAllPowerups()
    {
        foreach(string s in powerupNames)
        {
            SaveMgr.Instance.SetBool(s, false);
        }
        // Reset All writes the save at once. Unlock All only sets the values.
        SaveMgr.Instance.Save();
    }

    [ContextMenu("Unlock All")]
    public void UnlockAll()
    {
        foreach (string s in powerupNames)
        {
            SaveMgr.Instance.SetBool(s, true);
        }
    }

}
