// The stand-in for the game's server: the gateway actions, the receipt check and the data they read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		public Dictionary<string, Dictionary<string, string>> Story = new Dictionary<string, Dictionary<string, string>>();
		public int ChapitreMax;
		JsonElement faq, game;
		byte[] blankPng;
		static readonly string[] Columns = new[] { "chapitre", "scene", "phrase", "next", "text", "pnj", "type", "var", "influence", "influencecondition", "vibrationtel", "vibrationimage", "imagegain" }
			.Concat(new[] { "pnj1", "pnj2", "pnj3", "pnj4", "bg1", "bg2", "bg3", "bg4", "fg1", "fg2", "fg3", "fg4" }.SelectMany(l => new[] { l + "img", l + "x", l + "y", l + "fade", l + "translation" }))
			.Concat(new[] { "sound1", "sound2", "sound3", "sound4", "sound1volume", "sound2volume", "sound3volume", "sound4volume", "camerazoom", "cameratranslate", "qte" }).ToArray();

		void LoadData()
		{
			string dir = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "Data");
			foreach (JsonElement row in JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "story.json"))).RootElement.GetProperty("rows").EnumerateArray())
			{
				var d = row.EnumerateObject().ToDictionary(o => o.Name, o => o.Value.ValueKind == JsonValueKind.String ? o.Value.GetString() : o.Value.GetRawText());
				Story[d["chapitre"] + "_" + d["scene"] + "_" + d["phrase"]] = d;
				ChapitreMax = Math.Max(ChapitreMax, int.Parse(d["chapitre"]));
			}
			faq = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "faq.json"))).RootElement;
			game = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "game.json"))).RootElement;
			blankPng = File.ReadAllBytes(Path.Combine(dir, "blank.png")); // every image the server serves
		}

		int G(string name) { return game.GetProperty(name).GetInt32(); }
		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		static string Today() { return DateTime.UtcNow.ToString("yyyy-MM-dd"); }
		static string ShortId(string longId) { return Md5(longId).Substring(0, 7); }

		Dictionary<string, string> Row(int c, int s, string phrase)
		{
			return Story.GetValueOrDefault(c + "_" + s + "_" + phrase);
		}

		// One story row as the client reads it: every column, the text in the player's language.
		static string RowJson(Dictionary<string, string> row, string langue)
		{
			return "{" + string.Join(",", Columns.Select(c => Quote(c) + ":" + Quote(c == "text" && row.ContainsKey("text_" + langue) ? row["text_" + langue] : row.GetValueOrDefault(c, "")))) + "}";
		}

		void Screen(Reply r, Player p, string langue)
		{
			Dictionary<string, string> row = Row(p.Chapitre, p.Scene, p.Phrase.ToString());
			string choix = row.GetValueOrDefault("choix", "");
			string[] type = row.GetValueOrDefault("type", "").Split(',');
			r.Add("chapitre", p.Chapitre);
			r.Add("scene", p.Scene);
			r.Add("phrase", p.Phrase);
			r.Add("phrase2", choix == "" ? p.Phrase.ToString() : choix);
			r.Add("influence", p.Influence);
			r.Add("info", RowJson(row, langue));
			if (choix != "") r.Add("alternative", RowJson(Row(p.Chapitre, p.Scene, choix), langue));
			if (type[0] == "secret") r.Add("secret", RowJson(Row(p.Chapitre, p.Scene, type[1]), langue));
			r.Add("chapitre_max", ChapitreMax);
		}

		static string TokensJson(Player p)
		{
			return "{" + string.Join(",", p.Tokens.Select(t => Quote(t.Key) + ":" + Quote(t.Value))) + "}";
		}

		static void Energy(Reply r, Player p)
		{
			r.Add("energie", p.Energie);
			r.Add("energie_bonus", p.EnergieBonus);
		}

		Reply Action(string action, string abKey, SortedDictionary<string, string> f, Player p)
		{
			Reply r = new Reply();
			string langue = f.GetValueOrDefault("langue", "EN");
			switch (action)
			{
				case "connect":
					r.Add("user_id", p.UserId);
					Energy(r, p);
					r.Add("chapitre_max", ChapitreMax);
					r.Add("minigame", p.MiniGameDay == Today() ? 0 : 1);
					r.Add("pastille", p.Pastille);
					r.Add("video_jour", p.VideoDay == Today() ? 0 : 1);
					r.Add("token", TokensJson(p));
					break;
				case "histoire_progress":
					Screen(r, p, langue);
					Energy(r, p);
					break;
				case "histoire_spendenergie":
				{
					int c = int.Parse(f["chapitre"]), s = int.Parse(f["scene"]), next = int.Parse(f["next"]);
					if (Row(c, s, f["phrase"]) == null) return null;
					if (next == -1) { s++; next = 1; }
					else if (next == -2) { c++; s = 1; next = 1; }
					Dictionary<string, string> target = Row(c, s, next.ToString());
					if (target == null) return null;
					if (p.Energie + p.EnergieBonus <= 0)
					{
						r.Add("ok", 0);
						Energy(r, p);
						break;
					}
					if (p.Energie > 0) p.Energie--; else p.EnergieBonus--;
					if (p.Energie == 0 && p.PromoEnd == 0) p.PromoEnd = Now() + G("promo_hours") * 3600;
					p.Chapitre = c; p.Scene = s; p.Phrase = next;
					p.ChapitreReached = Math.Max(p.ChapitreReached, c);
					p.Influence += int.Parse(target.GetValueOrDefault("influence", "0"));
					r.Add("ok", 1);
					Screen(r, p, langue);
					Energy(r, p);
					break;
				}
				case "chapter_reboot":
				{
					int c = int.Parse(f["chapitre"]);
					r.Add("ok", c <= p.ChapitreReached ? 1 : 0);
					if (c <= p.ChapitreReached) { p.Chapitre = c; p.Scene = 1; p.Phrase = 1; }
					break;
				}
				case "imagegain_unlock":
					if (!p.Images.Contains(f["image"])) p.Images.Add(f["image"]);
					r.Add("ok", 1);
					break;
				case "imagegain_get":
					r.Add("ok", 1);
					if (p.Images.Count > 0) r.Add("image", string.Join(",", p.Images));
					break;
				case "token_save":
					p.Tokens[f["token_name"]] = f["token_value"];
					r.Add("ok", 1);
					break;
				case "token_getall":
					r.Add("token", TokensJson(p));
					break;
				case "version":
					bool ok = !Version.TryParse(f.GetValueOrDefault("version", ""), out Version v) || !Version.TryParse(MinVersion, out Version min) || v >= min;
					r.Add("version_ok", ok ? 1 : 0);
					if (!ok) r.Add("version_url", game.GetProperty("version_url").GetString());
					break;
				case "ab_get":
					r.Add("cohorte", 1 + (int.Parse(p.UserId) - 1) % 3); // players spread over cohorts 1 to 3 by user id
					if (abKey != "bank") break;
					r.Add("freebuy", p.FreeBuyUsed ? 1 : 0);
					r.Add("max_nrj", G("max_nrj"));
					r.Add("palier0", G("free_buy"));
					for (int i = 1; i <= 5; i++) r.Add("palier" + i, game.GetProperty("products").GetProperty("inapp" + i).GetInt32());
					r.Add("palier_early", game.GetProperty("products").GetProperty("earlybird").GetInt32());
					break;
				case "web_purchase_secret_check":
					r.Add("ok", p.SecretPaid.Contains(f["chapitre"] + "_" + f["scene"] + "_" + f["phrase"]) ? 1 : 0);
					break;
				case "ts_nrj":
					if (p.PromoEnd > Now() && !p.PromoBought)
					{
						r.Add("promo", "true");
						r.Add("fin", p.PromoEnd);
						r.Add("timestamp", Now());
					}
					else r.Add("time", Now());
					Energy(r, p);
					break;
				case "free_buy":
					r.Add("ok", p.FreeBuyUsed ? 0 : 1);
					if (!p.FreeBuyUsed) p.EnergieBonus += G("free_buy");
					p.FreeBuyUsed = true;
					Energy(r, p);
					break;
				case "bank_error":
					p.BankErrors.Add(f.GetValueOrDefault("error", ""));
					r.Add("ok", 1);
					break;
				case "checkMiniGame":
					r.Add("ok", p.MiniGameDay == Today() ? 0 : 1);
					break;
				case "saveMiniGame":
					if (p.MiniGameDay == Today())
					{
						r.Add("ok", 0);
						break;
					}
					p.MiniGameDay = Today();
					p.EnergieBonus += int.Parse(f["nrj_win"]);
					r.Add("ok", 1);
					r.Add("energie_minijeu", f["nrj_win"]);
					Energy(r, p);
					r.Add("minigame", 0);
					break;
				case "wheel_get":
					r.Add("ok", p.WheelNext <= Now() ? 1 : 0);
					if (p.WheelNext > Now()) break;
					int[] gains = game.GetProperty("wheel").EnumerateArray().Select(e => e.GetInt32()).ToArray();
					p.WheelGain = gains[new Random(p.WheelPartie).Next(gains.Length)]; // the same for the same game, so runs repeat
					p.WheelPartie++;
					p.WheelDeadline = Now() + G("wheel_delay");
					r.Add("gain", p.WheelGain);
					r.Add("partieid", p.WheelPartie);
					r.Add("delai", G("wheel_delay"));
					break;
				case "wheel_play":
				{
					bool won = p.WheelGain > 0 && f["partieid"] == p.WheelPartie.ToString() && Now() <= p.WheelDeadline;
					r.Add("ok", won ? 1 : 0);
					if (won) { p.EnergieBonus += p.WheelGain; p.WheelGain = 0; p.WheelNext = Now() + 24 * 3600; }
					Energy(r, p);
					break;
				}
				case "getfaq":
					r.Add("faq", (faq.TryGetProperty(langue, out JsonElement list) ? list : faq.GetProperty("EN")).GetRawText());
					break;
				case "addparrain":
				{
					// only another player's code is kept: it counts one friend for that player
					bool known = Players.Values.Any(o => ShortId(o.LongId) == f["ParrainId"] && o != p);
					if (known) p.Parrain = f["ParrainId"];
					r.Add("ok", known ? 1 : 0);
					break;
				}
				case "nb_filleuls":
					r.Add("nb", Players.Values.Count(o => o.Parrain == ShortId(p.LongId)));
					break;
				case "fb_link":
					p.FacebookId = f["fbid"];
					r.Add("ok", 1);
					break;
				case "video_jour":
					r.Add("ok", p.VideoDay == Today() ? 0 : 1);
					if (p.VideoDay != Today()) { p.EnergieBonus += G("video_jour"); r.Add("nrj_win", G("video_jour")); }
					p.VideoDay = Today();
					Energy(r, p);
					r.Add("video_jour", 0);
					break;
				case "playerStats":
					p.Churn = f.GetValueOrDefault("churn", "");
					r.Add("ok", 1);
					break;
				case "pastille_clear":
					p.Pastille = 0;
					r.Add("ok", 1);
					break;
				case "actu":
				{
					JsonElement news = game.GetProperty("news");
					string lang = f.GetValueOrDefault("lang", "en").ToUpperInvariant();
					r.Add("ok", 1);
					if (p.LastActu >= news.GetProperty("id").GetInt32()) break;
					p.LastActu = news.GetProperty("id").GetInt32();
					r.Add("actu_id", p.LastActu);
					r.Add("actu_text", (news.TryGetProperty(lang, out JsonElement t) ? t : news.GetProperty("EN")).GetString());
					break;
				}
				case "moreApps":
				case "viralpopup":
				{
					JsonElement app = game.GetProperty("apps").EnumerateArray().FirstOrDefault(a => a.GetProperty("id").GetString() != f.GetValueOrDefault("apps"));
					if (app.ValueKind == JsonValueKind.Undefined) break;
					r.Add("url", app.GetProperty("url").GetString());
					r.Add(action == "moreApps" ? "img" : "imgPopup", Url + "img/" + app.GetProperty("id").GetString() + (action == "moreApps" ? "_icon.png" : "_popup.png"));
					break;
				}
				default:
					return null;
			}
			return r;
		}

		// Banque/callback_android.php: a receipt naming a known product credits its energy once and answers 1.
		string Receipt(Dictionary<string, string> f)
		{
			Player p = Players.Values.FirstOrDefault(o => o.UserId == f.GetValueOrDefault("user_id")) ?? Players.GetValueOrDefault(f.GetValueOrDefault("connect_idfv", ""));
			string receipt = f.GetValueOrDefault("receipt", "");
			JsonProperty[] match = game.GetProperty("products").EnumerateObject().Where(o => receipt.Contains(o.Name)).OrderByDescending(o => o.Name.Length).ToArray();
			if (p == null || match.Length == 0) return "0";
			if (!p.Receipts.Add(receipt)) return "1"; // a receipt already checked is credited once
			JsonProperty product = match[0];
			p.EnergieBonus += product.Value.GetInt32();
			if (product.Name == "earlybird") p.PromoBought = true;
			if (product.Name.StartsWith("longstory")) p.SecretPaid.Add(p.Chapitre + "_" + p.Scene + "_" + p.Phrase);
			return "1";
		}
	}
}
