using UnityEngine;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// The localization table, read once from Resources/Localization.txt: a header line
	/// "KEY, then one column per language", then one line per key, cells separated by tabs.
	/// A literal \n in a cell is a line break.
	/// </summary>
	public class Localization
	{
		private static Localization instance;
		public static Localization Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Localization();
				}
				return instance;
			}
		}

		public Dictionary<string, LocalizationRow> Rows = new Dictionary<string, LocalizationRow>();

		private Localization()
		{
			TextAsset table = Resources.Load("Localization") as TextAsset;
			if (table == null)
			{
				Debug.LogError("Localization table missing");
				return;
			}
			string[] lines = table.text.Replace("\r", "").Split('\n');
			string[] columns = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i] == "")
					continue;
				string[] cells = lines[i].Split('\t');
				Rows[cells[0]] = new LocalizationRow(columns, cells);
			}
		}

		public LocalizationRow GetRow(string key)
		{
			LocalizationRow r;
			Rows.TryGetValue(key, out r);
			return r;
		}
	}

	public class LocalizationRow
	{
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public LocalizationRow(string[] columns, string[] cells)
		{
			for (int i = 1; i < columns.Length && i < cells.Length; i++)
			{
				texts[columns[i]] = cells[i].Replace("\\n", "\n");
			}
		}

		/// <summary>
		/// The text in that language; an empty or missing cell gives the fallback language's text.
		/// </summary>
		public string GetStringData(string langue)
		{
			string s;
			if (texts.TryGetValue(langue, out s) && s != "")
				return s;
			texts.TryGetValue(Config.LangFallBack, out s);
			return s ?? "";
		}
	}
}
