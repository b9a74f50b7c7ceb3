/*
 * Holds the player's saved state and persists it as a binary file named Profile.txt under
 * Application.persistentDataPath. Initialize must run first: it sets the path, loads the file,
 * forces the first skin unlocked, copies the volumes to the option sliders and starts the music.
 * The Save methods update fields from the game or store, then rewrite the whole file through
 * SaveReferenceSchema. LoadFromSchemaFile must read the fields back in the same order they are
 * written. UpdateProfileStats and the StartSpeed and MonstersShown setters change memory only, so
 * a later save is needed to keep their changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class Profile : MonoBehaviour
{
    public AudioSource musicAS;
    public Slider musicSlider;
    public Slider SFXSlider;

    private int beltIdx = 0;
    private int monstersShown = 0;

    private int omamori = 0;
    
    private int selectedSkin = 0;

    private bool adsRemoved = false;

    public bool tutorialFinished = false;
    private bool tutorial = false;

    private string path;
    private int version = 1;

    private int startSpeed = 6;

    /// <summary>
    /// One kill counter per monster id; all counters are cleared whenever the belt advances.
    /// </summary>
    private int[] _monstersDefeated = new int[(int)Monster.Id.Count];

    /// <summary>
    /// Kept sorted from highest to lowest, so the last slot always holds the lowest score that
    /// still counts.
    /// </summary>
    private int[] _highscores = new int[10];

    /// <summary>
    /// Takes effect only when no file exists yet, since the first save writes the defaults and the
    /// load reads them back.
    /// </summary>
    private int coins = 7;

    private bool[] unlockedSkins = new bool[7];

    private float musicVolume = 1.0f;
    private float soundVolume = 1.0f;

    public int BeltIdx
    {
        get { return beltIdx; }
    }

    public int MonstersShown
    {
        get { return monstersShown; }
        set { monstersShown = value; }
    }

    public int[] MonstersDefeated
    {
        get { return _monstersDefeated; }
    }

    public int[] Highscores
    {
        get { return _highscores;  }
    }

    public int StartSpeed
    {
        get { return startSpeed; }
        set { startSpeed = value; }
    }

    public float MusicVolume
    {
        get { return musicVolume;  }
    }

    public float SoundVolume
    {
        get { return soundVolume; }
    }

    public bool Tutorial
    {
        get { return tutorial; }
    }

    public int SelectedSkin
    {
        get { return selectedSkin; }
    }

    public bool[] UnlockedSkins
    {
        get { return unlockedSkins; }
    }


    public bool AdsRemoved
    {
        get { return adsRemoved; }
    }

    public int Coins
    {
        get { return coins; }
    }

    public int Omamori
    {
        get { return omamori; }
    }

    public void Initialize()
    {
        path = Application.persistentDataPath + "/Profile.txt";
        LoadFromSchemaFile();

        // Skin 0 is unlocked even if the file says otherwise, so the default skin can always be
        // selected.
        unlockedSkins[0] = true;

        musicSlider.value = musicVolume;
        SFXSlider.value = soundVolume;

        musicAS.Play();
    }



    public void UpdateProfileStats(int[] mStats, int score, int infoScreensSeen)
    {
        // mStats indexes into the kill array, so it must not be longer than Monster.Id.Count.
        for (int i = 0; i < mStats.Length; i++)
        {
            if (mStats[i] != 0)
            {
                _monstersDefeated[i] += mStats[i];
            }
        }

        // The belt slider is refreshed from the new counts before its value is tested below.
        GameLogic.Instance.gameUI.SetBeltProgressSliderValue();

        //New highscore check:
        if (_highscores[_highscores.Length - 1] < score)
        {
            _highscores[_highscores.Length - 1] = score;
            SortHighScores();
        }

        //Check for finished phase:
        if (GameLogic.Instance.gameUI.beltProgressSlider.value == 1.0f &&
            beltIdx < 6)
        {
            // The belt index stops at 6; each advance starts the kill counts over for the next
            // belt.
            beltIdx++;
            for (int i = 0; i < _monstersDefeated.Length; i++)
            {
                _monstersDefeated[i] = 0;
            }
        }

        // Keeps the largest count of info screens ever seen.
        if (infoScreensSeen > monstersShown)
        {
            monstersShown = infoScreensSeen;
        }
    }


    public void SaveOptionsSettings(float mVol, float sVol, bool tutor)
    {
        // The file is rewritten only when at least one of the three option values actually
        // changed.
        if (musicVolume != mVol ||
            sVol != soundVolume ||
            tutorial != tutor)
        {
            musicVolume = mVol;
            soundVolume = sVol;
            tutorial = tutor;

            SaveReferenceSchema();
        }
    }

    public void SaveProfile()
    {
        SaveReferenceSchema();
    }

    public void SaveTutorialFinished()
    {
        if (tutorialFinished == false)
        {
            tutorialFinished = true;
            SaveReferenceSchema();
        }
    }

    public void SaveNewSkinPurchase()
    {
        for (int i = 0; i < unlockedSkins.Length; i++)
        {
            // Copies the unlock flags from the skin tiles by index, so the list needs at least
            // seven entries.
            unlockedSkins[i] = GameLogic.Instance.store.skinsUI.sheepSkinsList[i].IsUnlocked;
        }

        SaveReferenceSchema();
    }

    public void SaveNewSelectedSkin(int skinID)
    {
        if (skinID != selectedSkin)
        {
            selectedSkin = skinID;
            SaveReferenceSchema();
        }
    }

    public void SaveNewBalance(int storeCoins, int storeOmamori)
    {
        coins = storeCoins;
        omamori = storeOmamori;

        SaveReferenceSchema();
    }
    private void SortHighScores()
    {
        // Sorting ascending and then reversing gives descending order. The field gets a new array,
        // so an array taken earlier from Highscores no longer reflects changes.
        List<int> _tempHighscores = new List<int>(_highscores);
        _tempHighscores.Sort();
        _tempHighscores.Reverse();
        _highscores = _tempHighscores.ToArray();
    }

    #region I/O
    private void LoadFromSchemaFile()
    {
        if (!File.Exists(path))
        {
            // A missing file is created and filled with the current in-memory defaults, so the
            // read below always finds a full record.
            File.Create(path).Close();

            SaveReferenceSchema();
        }

        Stream sr = File.OpenRead(path);
        BinaryReader br = new BinaryReader(sr);

        // The first value is read only to move past it; the version that follows decides whether
        // the file is usable.
        int testValue = br.ReadInt32();
        int versionSchema = br.ReadInt32();

        if (version != versionSchema)
        {
            br.Close();
            sr.Close();
            // On a version mismatch the file is truncated and rewritten from defaults, since
            // nothing has been loaded yet, so the old save is dropped.
            File.Create(path).Close();
            
            SaveReferenceSchema();
            sr = File.OpenRead(path);
            br = new BinaryReader(sr);
            testValue = br.ReadInt32();
            versionSchema = br.ReadInt32();
        }

        Debug.Log("Version is " + version);

        beltIdx = br.ReadInt32();
        Debug.Log("Belt id is " + beltIdx);

        startSpeed = br.ReadInt32();
        Debug.Log("Saved start speed is " + startSpeed);

        monstersShown = br.ReadInt32();
        Debug.Log("Info screens seen so far: " + monstersShown);

        int arraySize = br.ReadInt32();

        // Each record is a monster index followed by a count. The index is used directly, so it
        // must be below Monster.Id.Count.
        for (int i = 0; i < arraySize; i++)
        {
            int monster = br.ReadInt32();
            int amount = br.ReadInt32();
            _monstersDefeated[monster] = amount;
            Debug.Log((Monster.Id)monster + ": " + amount);
        }

        arraySize = br.ReadInt32();

        for (int i = 0; i < arraySize; i++)
        {
            _highscores[i] = br.ReadInt32();
            Debug.Log("Highscore" + i + ": " + _highscores[i]);
        }

        arraySize = br.ReadInt32();
        Debug.Log("So far you've achieved: ");
        for (int i = 0; i < arraySize; i++)
        {
            // The stored id is used as an index into Achievements, so a save and load round trip
            // only holds when each achievement's ID converts to its own list position.
            int achiId = br.ReadInt32();
            GameLogic.Instance.achiMng.Achievements[achiId].Confirmed = br.ReadBoolean();
            GameLogic.Instance.achiMng.Achievements[achiId].Count = br.ReadInt32();
            if (GameLogic.Instance.achiMng.Achievements[achiId].Confirmed)
            {
                Debug.Log("- " + GameLogic.Instance.achiMng.Achievements[achiId].achievementID);
            }
        }

        musicVolume = br.ReadSingle();
        soundVolume = br.ReadSingle();
        tutorial = br.ReadBoolean();

        Debug.Log("Music volume is set to " + musicVolume * 100 + "%");
        Debug.Log("Sound volume is set to " + soundVolume * 100 + "%");
        Debug.Log("Tutorial is set to " + tutorial);

        coins = br.ReadInt32();
        Debug.Log("You have " + coins + " coins.");

        omamori = br.ReadInt32();
        Debug.Log("You have " + omamori + " omamori.");

        selectedSkin = br.ReadInt32();
        Debug.Log("Currently selected skin ID is " + selectedSkin + ". Unlocked: ");

        arraySize = br.ReadInt32();
        for (int i = 0; i < arraySize; i++)
        {
            unlockedSkins[i] = br.ReadBoolean();
            Debug.Log("- #" + i + " " + unlockedSkins[i]);
        }

        tutorialFinished = br.ReadBoolean();
        Debug.Log("Main tutorial watched: " + tutorialFinished);

        br.Close();
        sr.Close();
    }

    private void SchemaInfo()
    {
        Debug.Log("Version is " + version);

        Debug.Log("Belt id is " + beltIdx);
        Debug.Log("Saved start speed is " + startSpeed);
        Debug.Log("Info screens seen so far: " + monstersShown);
        Debug.Log("Music volume is set to " + musicVolume * 100 + "%");
        Debug.Log("Sound volume is set to " + soundVolume * 100 + "%");
        Debug.Log("Tutorial is set to " + tutorial);
        Debug.Log("You have " + coins + " coins.");
        Debug.Log("You have " + omamori + " omamori.");
        Debug.Log("Currently selected skin ID is " + selectedSkin + ". Unlocked: ");
        Debug.Log("Main tutorial watched: " + tutorialFinished);
    }

    private void SaveReferenceSchema()
    {
        // File.OpenWrite does not truncate, so each save overwrites the file from the start. The
        // record has the same length every time because all array sizes are fixed.
        Stream sr = File.OpenWrite(path);
        BinaryWriter bw = new BinaryWriter(sr);

        // Written first so every file begins with the same value, followed by the version that
        // LoadFromSchemaFile checks.
        int testValue = 23860547;

        //Always write this first to check for different versions.
        bw.Write(testValue);
        bw.Write(version);

        bw.Write(beltIdx);
        bw.Write(startSpeed);
        bw.Write(monstersShown);

        bw.Write(_monstersDefeated.Length);
        for (int i = 0; i < _monstersDefeated.Length; i++)
        {
            bw.Write(i);
            bw.Write(_monstersDefeated[i]);
        }

        bw.Write(_highscores.Length);
        foreach (int highscore in _highscores)
        {
            bw.Write(highscore);
        }

        // Exactly 22 achievements are written, so the Achievements list must have at least that
        // many entries.
        int achievementCount = 22;

        bw.Write(achievementCount);
        for (int i = 0; i < achievementCount; i++)
        {
            bw.Write(System.Convert.ToInt32(GameLogic.Instance.achiMng.Achievements[i].achievementID));
            bw.Write(GameLogic.Instance.achiMng.Achievements[i].Confirmed);
            bw.Write(GameLogic.Instance.achiMng.Achievements[i].Count);
        }

        bw.Write(musicVolume);
        bw.Write(soundVolume);
        bw.Write(tutorial);

        bw.Write(coins);
        bw.Write(omamori);

        bw.Write(selectedSkin);

        bw.Write(unlockedSkins.Length);
        for (int i = 0; i < unlockedSkins.Length; i++)
        {
            bw.Write(unlockedSkins[i]);
        }

        // Last field. Any new field must go at the same position here and in LoadFromSchemaFile,
        // with the version raised so older files are rebuilt instead of misread.
        bw.Write(tutorialFinished);
        
        bw.Flush();
        bw.Close();
        sr.Close();
    }
#endregion
}
