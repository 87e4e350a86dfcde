/*
 * Tracks which texture and atlas each character bone shows, applies swaps to the BoneAnimation on
 * this object and keeps the choice in PlayerPrefs. The first instance to wake becomes the static
 * me and rebuilds wearOnPlayer from three saved XML string arrays of bones, textures and atlases.
 * Start then reapplies each saved entry. WearNewItem either restores a bone to its default or
 * swaps in an item's texture, and SavedWear writes the dictionary back as three parallel arrays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SmoothMoves;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

public class PlayerMagazine : MonoBehaviour
{
    private readonly string atlasName;
    public static PlayerMagazine me;

    [SerializeField]
    private BoneAnimation ba;

    /// <summary>
    /// Maps each bone name to its default texture at index 0 and atlas at index 1. Every swap
    /// starts from this pair, and it also tells whether an item is the default.
    /// </summary>
    public Dictionary<string, string[]> texturesOnBones;
    /// <summary>
    /// Maps each bone name to its current texture and atlas, in the same order as texturesOnBones.
    /// </summary>
    public Dictionary <string, string[]> wearOnPlayer;

    public PlayerMagazine()
    {
        atlasName = "Character";

        texturesOnBones = new Dictionary<string, string[]>()
        {
            {"Head", new string[]{"head_0", "Character"}},
            {"Hair", new string[]{"hair_0", "Character"}},
            {"Body", new string[]{"body_0", "Character"}},
            {"Hand_r_up", new string[]{"hand_up_0", "Character"}},
            {"Hand_r_low", new string[]{"hand_low_0", "Character"}},
            {"Hand_l_up", new string[]{"hand_up_0", "Character"}},
            {"Hand_l_low", new string[]{"hand_low_0", "Character"}},
            {"Leg_r_up", new string[]{"leg_up_0", "Character"}},
            {"Leg_r_low", new string[]{"leg_low_0", "Character"}},
            {"Leg_l_up", new string[]{"leg_up_0", "Character"}},
            {"Leg_l_low", new string[]{"leg_low_0", "Character"}}
        };

        wearOnPlayer = new Dictionary<string, string[]>{

        };
    }

    private void Awake() {
        // Only the first instance loads saved wear and fetches ba here. Later instances keep an
        // empty wearOnPlayer.
        if(me == null)
        {
            me = this;

            ba = gameObject.GetComponent<BoneAnimation>();

            if(ba == null)
            {
                Debug.LogError("NO BONE ANIMATION!");
            }

            string bones = PlayerPrefs.GetString("wear_bones", string.Empty);
            string textures = PlayerPrefs.GetString("wear_textures", string.Empty);
            string atlases = PlayerPrefs.GetString("wear_atlases", string.Empty);

            // Saved wear loads only when all three keys hold text. Otherwise wearOnPlayer stays
            // empty.
            if(
                !System.String.IsNullOrEmpty(bones) &&
                !System.String.IsNullOrEmpty(textures) &&
                !System.String.IsNullOrEmpty(atlases)
            )
            {
                LoadSavedWear(bones, textures, atlases);
            }

            Debug.Log("MAGAZINE AWAKE ON " + gameObject.name);
        }
    }

    public void LoadSavedWear(string bones, string textures, string atlases)
    {
        string[] b;
        string[] t;
        string[] a; 

        XmlSerializer tmpSzer = new XmlSerializer(typeof(string[]));

        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // With no resolver, the reader resolves no external references while parsing.
        readerSettings.XmlResolver = null;

        using(MemoryStream tmpStream = new MemoryStream())
        {
            byte[] bonesBytes = System.Text.Encoding.UTF8.GetBytes(bones);
            tmpStream.Write(bonesBytes, 0, bonesBytes.Length);
            tmpStream.Flush();
            // The stream is rewound after writing so the reader starts at the first byte and not
            // at the end.
            tmpStream.Position = 0;

            b = tmpSzer.Deserialize(XmlReader.Create(tmpStream, readerSettings)) as string[];
        }

        using(MemoryStream tmpStream = new MemoryStream())
        {
            byte[] texturesBytes = System.Text.Encoding.UTF8.GetBytes(textures);
            tmpStream.Write(texturesBytes, 0, texturesBytes.Length);
            tmpStream.Flush();
            tmpStream.Position = 0;

            t = tmpSzer.Deserialize(XmlReader.Create(tmpStream, readerSettings)) as string[];
        }

        using(MemoryStream tmpStream = new MemoryStream())
        {
            byte[] atlasesBytes = System.Text.Encoding.UTF8.GetBytes(atlases);
            tmpStream.Write(atlasesBytes, 0, atlasesBytes.Length);
            tmpStream.Flush();
            tmpStream.Position = 0;

            a = tmpSzer.Deserialize(XmlReader.Create(tmpStream, readerSettings)) as string[];
        }

        wearOnPlayer.Clear();

        // Only bone and texture counts are compared. Entries pair by index, for example b[2] with
        // t[2] and a[2]. On a mismatch the dictionary stays empty, and a repeated bone name makes
        // Add throw.
        if(b.Length == t.Length)
        {
            for(int i = 0; i < b.Length; ++i)
            {
                wearOnPlayer.Add(b[i], new string[]{t[i], a[i]});
            }
        }
        else
        {
            Debug.LogError("INCORRECT LENGTH!");
        }
    }

    public void SavedWear()
    {
        string[] bones = wearOnPlayer.Keys.ToArray();

        // Keys and Values of an unmodified Dictionary enumerate in matching order, so the three
        // arrays stay aligned by index.
        string[] textures = wearOnPlayer.Values.Select(s => s[0]).ToArray();
        string[] atlases = wearOnPlayer.Values.Select(s => s[1]).ToArray();

        XmlSerializer szer = new XmlSerializer(typeof(string[]));

        using(System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            szer.Serialize(stream, bones);
            // The XML bytes are stored as a UTF-8 string, which LoadSavedWear encodes back to
            // UTF-8 bytes.
            string xml_toWrite = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            PlayerPrefs.SetString("wear_bones", xml_toWrite);
        }

        using(System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            szer.Serialize(stream, textures);
            string xml_toWrite = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            PlayerPrefs.SetString("wear_textures", xml_toWrite);
        }

        using(System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            szer.Serialize(stream, atlases);
            string xml_toWrite = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            PlayerPrefs.SetString("wear_atlases", xml_toWrite);
        }

        PlayerPrefs.Save();
    }

    private void Start()
    {
        foreach(KeyValuePair<string, string[]> boneInfo in wearOnPlayer)
        {
            // firstLoad is true so the dictionary is not written to while this loop enumerates it,
            // which would make the enumerator throw.
            WearNewItem(boneInfo.Key, boneInfo.Value, true);
        }
    }

    public void WearNewItem(int itemID)
    {
        MarketInfo info = Storage.me.MarketItems[itemID];

        for(int i = 0; i < info.boneName.Length; ++i)
        {
            // Choosing a bone's default texture restores the bone and records the default pair, so
            // it works as taking the item off. Every bone name must be a key of texturesOnBones.
            if(info.textureName[i] == texturesOnBones[info.boneName[i]][0])
            {
                ba.RestoreBoneTexture(info.boneName[i]);
                wearOnPlayer[info.boneName[i]] = texturesOnBones[info.boneName[i]];
            }
            else 
            {
                WearNewItem(info.boneName[i], new string[]{info.textureName[i], info.atlasName[i]});
            }
        }
    }
    
    public void WearNewItem(string bone, string[] textureAtlas, bool firstLoad = false)
    {
        if(ba == null)
        {
            // Fetches the component lazily in case this runs before Awake has assigned it, or on
            // an instance that skipped setup.
            ba = gameObject.GetComponent<BoneAnimation>();
        }

        // The swap always names the default texture and atlas as the source, whatever the bone
        // currently shows.
        ba.SwapBoneTexture(bone, texturesOnBones[bone][1], texturesOnBones[bone][0], textureAtlas[1], textureAtlas[0]);

        if(!firstLoad)
        {
            // Overwrites or adds, so each bone keeps at most one entry.
            if(wearOnPlayer.ContainsKey(bone))
            {
                wearOnPlayer[bone] = textureAtlas;
            }
            else
            {
                wearOnPlayer.Add(bone, textureAtlas);
            }
        }
    }
}
