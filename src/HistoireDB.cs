/*
 * Holds the rows of a story script loaded from JSON, keyed by chapter, scene and phrase.
 * LoadResources reads a text asset, records its MD5 and hands the text to LoadJSON, which empties
 * the tables and feeds each entry of the "HistoireDB" array through AddRow while tracking the
 * highest chapter number. Each HistoireDBRow is built directly from one JSON entry, and GetRow
 * looks rows up by their composite key, falling back to the Main scene when one is missing.
 */
using System;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;

public class HistoireDB {

    /// <summary>
    /// Row lookup by _KEY; kept in step with arrKeys because AddRow adds a row to both or to
    /// neither.
    /// </summary>
    public Dictionary<string, HistoireDBRow> Rows;
    /// <summary>
    /// Keys in the order rows were added, which follows the JSON array order; duplicate keys are
    /// left out.
    /// </summary>
    public List<string> arrKeys;
    /// <summary>
    /// Hash of the raw asset text taken before parsing; only LoadResources sets it, so calling
    /// LoadJSON directly leaves the previous value.
    /// </summary>
    public string md5;

    /// <summary>
    /// Highest _CHAPITRE seen so far; stays -1 until a row is loaded and is not reset between
    /// loads, so it never drops below an earlier load's maximum.
    /// </summary>
    public int nbChapitre = -1;

    public HistoireDB() { // constructeur
        Rows = new Dictionary<string, HistoireDBRow>();
        arrKeys = new List<string>();
    }

    /// <summary>
    /// Returns false when Resources.Load finds nothing at that path or the asset is not a
    /// TextAsset, leaving rows, md5 and nbChapitre as they were.
    /// </summary>
    public bool LoadResources(string file) {
        TextAsset json = Resources.Load(file) as TextAsset;
        if (json == null) {
            return false; // problem
        }
        string str = json.ToString();
        md5 = MD5.Md5Sum(str);
        LoadJSON(str);
        return true;
    }

    /// <summary>
    /// Only the exact text "{}" skips the clearing and keeps the current rows; any other text, even
    /// one without a "HistoireDB" array, empties both tables before new rows are added.
    /// </summary>
    public void LoadJSON(string str) {

        JSONNode n = JSON.Parse(str);
        int nb = n["HistoireDB"].Count;

        if (str != "{}") {
            Rows.Clear();
            arrKeys.Clear();
        }

        // Each array entry becomes one row, e.g. entries with chapitre 1, 3 and 2 raise nbChapitre
        // to 3 if it was lower before.
        for (int i = 0; i < nb; i++) {
            HistoireDBRow R = new HistoireDBRow(n["HistoireDB"][i]);
            this.AddRow(R);
            nbChapitre = Mathf.Max( nbChapitre, R._CHAPITRE );
        }
        
    }

    /// <summary>
    /// Dictionary.Add throws on an existing key before arrKeys is touched, so a duplicate is logged
    /// with its key and dropped while the first row with that key stays.
    /// </summary>
    public void AddRow(HistoireDBRow R) {
        try {
            Rows.Add(R._KEY, R);
            arrKeys.Add(R._KEY);
        }
        catch (Exception err) { 
            Debug.LogError(err);
            Debug.LogError(R._KEY + " TWICE");
        }
    }
    /// <summary>
    /// A missing key starts loading the Main scene and returns null, so callers must check for null
    /// before using the row.
    /// </summary>
    public HistoireDBRow GetRow(string s) {
        if (Rows.ContainsKey(s)) {
            return Rows[s];
        }
        Application.LoadLevelAsync("Main");
        return null;
    }

}

public class HistoireDBRow {

    /// <summary>
    /// Built as "PHRASE_" plus chapter, scene and phrase joined by underscores, e.g. chapitre 2,
    /// scene 5, phrase 14 gives "PHRASE_2_5_14"; rows sharing all three numbers collide in AddRow.
    /// </summary>
    public string _KEY;

    public int _CHAPITRE;
    public int _SCENE;
    public int _PHRASE;
    /// <summary>
    /// Kept as the raw "next" string; no parsing or checking happens here.
    /// </summary>
    public string _NEXT;
    public string _TEXT;
    public string _PNJ;
    /// <summary>
    /// Read from the same "text" and "pnj" fields as _TEXT and _PNJ, so each pair starts out equal.
    /// </summary>
    public string _TEXT_BASE;
    public string _PNJ_BASE;

    public string _VAR;
    public string _TYPE;

    /// <summary>
    /// Parsed with SimpleJSON's AsInt, while _INFLUENCECONDITION stays a raw string with no
    /// evaluation here.
    /// </summary>
    public int _INFLUENCE;
    public string _INFLUENCECONDITION;

    public bool _VIBRATIONTEL;
    public bool _VIBRATIONIMAGE;

    public string _IMAGEGAIN;

    // PNJ
    public string _PNJ1IMG;
    /// <summary>
    /// Four slots each for the PNJ, BG and FG layers, each with an image name, X and Y as floats,
    /// and fade and translation kept as raw strings.
    /// </summary>
    public float _PNJ1X;
    public float _PNJ1Y;
    public string _PNJ1FADE;
    public string _PNJ1TRANSLATION;
    public string _PNJ2IMG;
    public float _PNJ2X;
    public float _PNJ2Y;
    public string _PNJ2FADE;
    public string _PNJ2TRANSLATION;
    public string _PNJ3IMG;
    public float _PNJ3X;
    public float _PNJ3Y;
    public string _PNJ3FADE;
    public string _PNJ3TRANSLATION;
    public string _PNJ4IMG;
    public float _PNJ4X;
    public float _PNJ4Y;
    public string _PNJ4FADE;
    public string _PNJ4TRANSLATION;
    // BG
    public string _BG1IMG;
    public float _BG1X;
    public float _BG1Y;
    public string _BG1FADE;
    public string _BG1TRANSLATION;
    public string _BG2IMG;
    public float _BG2X;
    public float _BG2Y;
    public string _BG2FADE;
    public string _BG2TRANSLATION;
    public string _BG3IMG;
    public float _BG3X;
    public float _BG3Y;
    public string _BG3FADE;
    public string _BG3TRANSLATION;
    public string _BG4IMG;
    public float _BG4X;
    public float _BG4Y;
    public string _BG4FADE;
    public string _BG4TRANSLATION;
    // FG
    public string _FG1IMG;
    public float _FG1X;
    public float _FG1Y;
    public string _FG1FADE;
    public string _FG1TRANSLATION;
    public string _FG2IMG;
    public float _FG2X;
    public float _FG2Y;
    public string _FG2FADE;
    public string _FG2TRANSLATION;
    public string _FG3IMG;
    public float _FG3X;
    public float _FG3Y;
    public string _FG3FADE;
    public string _FG3TRANSLATION;
    public string _FG4IMG;
    public float _FG4X;
    public float _FG4Y;
    public string _FG4FADE;
    public string _FG4TRANSLATION;
    // SON
    public string _SOUND1;
    public string _SOUND2;
    public string _SOUND3;
    public string _SOUND4;
    // volumes
    public float _SOUND1_VOLUME;
    /// <summary>
    /// Each volume falls back to 1 when its field is missing or empty, so an unset volume means
    /// full level rather than 0.
    /// </summary>
    public float _SOUND2_VOLUME;
    public float _SOUND3_VOLUME;
    public float _SOUND4_VOLUME;

    /// <summary>
    /// Camera zoom, camera translation and QTE stay raw strings and fall back to "" when their
    /// field is missing.
    /// </summary>
    public string _CAMERA_ZOOM;
    public string _CAMERA_TRANSLATE;

    public string _QTE;

    /// <summary>
    /// The key is built right after chapter, scene and phrase are read, so those three must be
    /// parsed before it.
    /// </summary>
    public HistoireDBRow(JSONNode Node) {
        this._CHAPITRE = Node["chapitre"].AsInt;
        this._SCENE = Node["scene"].AsInt;
        this._PHRASE = Node["phrase"].AsInt;
        this._KEY = "PHRASE_" + this._CHAPITRE + "_" + this._SCENE + "_" + this._PHRASE;

        this._NEXT = Node["next"].Value.ToString();
        this._TEXT = Node["text"].Value.ToString();
        this._PNJ = Node["pnj"].Value.ToString();
        this._TEXT_BASE = Node["text"].Value.ToString();
        this._PNJ_BASE = Node["pnj"].Value.ToString();

        this._TYPE = Node["type"].Value.ToString();
        this._VAR = Node["var"].Value.ToString();

        this._INFLUENCE = Node["influence"].AsInt;
        this._INFLUENCECONDITION = Node["influencecondition"].Value.ToString();

        this._VIBRATIONTEL = Node["vibrationtel"].AsBool;
        this._VIBRATIONIMAGE = Node["vibrationimage"].AsBool;

        this._IMAGEGAIN = Node["imagegain"].Value.ToString();

        // PNJ
        this._PNJ1IMG = Node["pnj1img"].Value.ToString();
        this._PNJ1X = Node["pnj1x"].AsFloat;
        this._PNJ1Y = Node["pnj1y"].AsFloat;
        this._PNJ1FADE = Node["pnj1fade"].Value.ToString();
        this._PNJ1TRANSLATION = Node["pnj1translation"].Value.ToString();
        this._PNJ2IMG = Node["pnj2img"].Value.ToString();
        this._PNJ2X = Node["pnj2x"].AsFloat;
        this._PNJ2Y = Node["pnj2y"].AsFloat;
        this._PNJ2FADE = Node["pnj2fade"].Value.ToString();
        this._PNJ2TRANSLATION = Node["pnj2translation"].Value.ToString();
        this._PNJ3IMG = Node["pnj3img"].Value.ToString();
        this._PNJ3X = Node["pnj3x"].AsFloat;
        this._PNJ3Y = Node["pnj3y"].AsFloat;
        this._PNJ3FADE = Node["pnj3fade"].Value.ToString();
        this._PNJ3TRANSLATION = Node["pnj3translation"].Value.ToString();
        this._PNJ4IMG = Node["pnj4img"].Value.ToString();
        this._PNJ4X = Node["pnj4x"].AsFloat;
        this._PNJ4Y = Node["pnj4y"].AsFloat;
        this._PNJ4FADE = Node["pnj4fade"].Value.ToString();
        this._PNJ4TRANSLATION = Node["pnj4translation"].Value.ToString();
        // BG
        this._BG1IMG = Node["bg1img"].Value.ToString();
        this._BG1X = Node["bg1x"].AsFloat;
        this._BG1Y = Node["bg1y"].AsFloat;
        this._BG1FADE = Node["bg1fade"].Value.ToString();
        this._BG1TRANSLATION = Node["bg1translation"].Value.ToString();
        this._BG2IMG = Node["bg2img"].Value.ToString();
        this._BG2X = Node["bg2x"].AsFloat;
        this._BG2Y = Node["bg2y"].AsFloat;
        this._BG2FADE = Node["bg2fade"].Value.ToString();
        this._BG2TRANSLATION = Node["bg2translation"].Value.ToString();
        this._BG3IMG = Node["bg3img"].Value.ToString();
        this._BG3X = Node["bg3x"].AsFloat;
        this._BG3Y = Node["bg3y"].AsFloat;
        this._BG3FADE = Node["bg3fade"].Value.ToString();
        this._BG3TRANSLATION = Node["bg3translation"].Value.ToString();
        this._BG4IMG = Node["bg4img"].Value.ToString();
        this._BG4X = Node["bg4x"].AsFloat;
        this._BG4Y = Node["bg4y"].AsFloat;
        this._BG4FADE = Node["bg4fade"].Value.ToString();
        this._BG4TRANSLATION = Node["bg4translation"].Value.ToString();
        // FG
        this._FG1IMG = Node["fg1img"].Value.ToString();
        this._FG1X = Node["fg1x"].AsFloat;
        this._FG1Y = Node["fg1y"].AsFloat;
        this._FG1FADE = Node["fg1fade"].Value.ToString();
        this._FG1TRANSLATION = Node["fg1translation"].Value.ToString();
        this._FG2IMG = Node["fg2img"].Value.ToString();
        this._FG2X = Node["fg2x"].AsFloat;
        this._FG2Y = Node["fg2y"].AsFloat;
        this._FG2FADE = Node["fg2fade"].Value.ToString();
        this._FG2TRANSLATION = Node["fg2translation"].Value.ToString();
        this._FG3IMG = Node["fg3img"].Value.ToString();
        this._FG3X = Node["fg3x"].AsFloat;
        this._FG3Y = Node["fg3y"].AsFloat;
        this._FG3FADE = Node["fg3fade"].Value.ToString();
        this._FG3TRANSLATION = Node["fg3translation"].Value.ToString();
        this._FG4IMG = Node["fg4img"].Value.ToString();
        this._FG4X = Node["fg4x"].AsFloat;
        this._FG4Y = Node["fg4y"].AsFloat;
        this._FG4FADE = Node["fg4fade"].Value.ToString();
        this._FG4TRANSLATION = Node["fg4translation"].Value.ToString();
        // SON
        this._SOUND1 = Node["sound1"].Value.ToString();
        this._SOUND2 = Node["sound2"].Value.ToString();
        this._SOUND3 = Node["sound3"].Value.ToString();
        this._SOUND4 = Node["sound4"].Value.ToString();

        // VOLUMES
        if (Node["sound1volume"] != null && Node["sound1volume"] != "") {
            this._SOUND1_VOLUME = Node["sound1volume"].AsFloat;
        }
        else {
            this._SOUND1_VOLUME = 1f;
        }
        if (Node["sound2volume"] != null && Node["sound2volume"] != "") {
            this._SOUND2_VOLUME = Node["sound2volume"].AsFloat;
        }
        else {
            this._SOUND2_VOLUME = 1f;
        }
        if (Node["sound3volume"] != null && Node["sound3volume"] != "") {
            this._SOUND3_VOLUME = Node["sound3volume"].AsFloat;
        }
        else {
            this._SOUND3_VOLUME = 1f;
        }
        if (Node["sound4volume"] != null && Node["sound4volume"] != "") {
            this._SOUND4_VOLUME = Node["sound4volume"].AsFloat;
        }
        else {
            this._SOUND4_VOLUME = 1f;
        }

        // ZOOM
        if (Node["camerazoom"] != null) {
            this._CAMERA_ZOOM = Node["camerazoom"].Value.ToString();
        }
        else {
            this._CAMERA_ZOOM = "";
        }

        // TRANSLATION
        if (Node["cameratranslate"] != null) {
            this._CAMERA_TRANSLATE = Node["cameratranslate"].Value.ToString();
        }
        else {
            this._CAMERA_TRANSLATE = "";
        }

        if (Node["qte"] != null) {
            this._QTE = Node["qte"].Value.ToString();
        }
        else {
            this._QTE = "";
        }
    }
}
