/*
 * Lazily created singleton that saves and loads the player's UserData as a serialized string in an
 * AC global variable. isOk gates saving: LoadUserData clears it, rebuilds userData from the stored
 * string or a fresh default, and then sets it again. Loading also clears it, so SaveUserData does
 * nothing until a load finishes.
 */
using System;
using AC;

public sealed class User {
    private bool loaded = false;
    private float time;
    private static readonly Lazy<User> inst = new Lazy<User>(() => new User());
    public static User GetInst => inst.Value;
    /// <summary>
    /// Static and shared, and replaced by a new object on each load.
    /// </summary>
    public static UserData userData = new UserData();

    private User() {
    }

    public bool isOk = false;

    public void SaveUserData() {

        if (!isOk) { return; }
        string rs = JsonSerializableBase.SerializeObject(userData);
        // An empty serialization result is not written, so the stored save is kept.
        if (rs == "") {
            return;
        }
        GlobalVariables.SetStringValue(GlobalVariablesManager.GL_USER_SAVE, rs);
    }
    public void LoadUserData() {
        isOk = false;
        AC.KickStarter.sceneSettings.OnStart();
        userData = new UserData();
        string saveData = GlobalVariables.GetStringValue(GlobalVariablesManager.GL_USER_SAVE);
        UnityEngine.Debug.Log("this is loading data start ... str=" + saveData);
        // An empty save keeps the default UserData and leaves the RefreshData registry untouched.
        if (saveData == "") {
            isOk = true;
            return;
        }
        // Clearing the registry drops every component registered against the previous data.
        RefreshData.map.Clear();
        userData = JsonSerializableBase.DeserializeObject<UserData>(saveData);
        isOk = true;
    }

    public UserClothData GetCloth(string name) {
        return userData.GetCloth(name);
    }
    public bool IsOk() {
        return isOk;
    }
    public void Loading() {
        isOk = false;
    }
    public static void UpdateData() {
        GetInst.SaveUserData();
    }
}
