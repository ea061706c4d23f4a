using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

/// <summary>
/// Runs the start (stubs/Player) as the README does, in its own process with its own saved-data
/// folder, feeding it typed commands; returns what it printed. Reads and changes the saved data
/// between runs.
/// </summary>
public class Play
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "archery-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// A new player's way from a fresh start into stage 1, through the hints' copies: the menu's
	/// mission button (it also leaves the daily screen), the map's first card and start button.
	/// </summary>
	public static readonly string[] Stage1 = { "tap main_yellow", "wait 1", "tap level_bg", "wait 1", "tap level_yellow", "wait 3" };

	/// <summary>
	/// Stage 2 (power 96) from the stage map, short of its power: the UPGRADE band's button opens
	/// the weapon screen, whose hints upgrade the bow and the arrow (power 115); back closes the
	/// full-screen ad still up (the claimed reward's or the complete screen's), and back again
	/// returns to the map, where START shows.
	/// </summary>
	public static readonly string[] Stage2 = { "tap level_green", "wait 1", "tap upgrade_upgrade/upgrade_start_green", "wait 1", "tap upgrade_arrow/upgrade_bow_blue_bg", "wait 1",
		"tap upgrade_upgrade/upgrade_start_green", "wait 1", "back", "wait 1", "back", "wait 1", "tap level_yellow", "wait 3" };

	/// <summary>
	/// A shot at the reticle: draw for a second, release, let the arrow fly.
	/// </summary>
	public static readonly string[] Shoot = { "wait 0.1", "press gaming_act", "wait 1", "release gaming_act", "wait 1" };

	public string Run(params string[] commands)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.Environment["ARCHERY_DATA"] = Dir;
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			foreach (string command in commands)
			{
				process.StandardInput.WriteLine(command);
			}
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error.Result;
		}
	}

	/// <summary>
	/// Runs the SQL on the saved game.db with the values as $0, $1...; the first column of the
	/// first row, 0 if none.
	/// </summary>
	public long Query(string sql, params object[] values)
	{
		using (var db = new SqliteConnection("Data Source=" + Path.Combine(Dir, "game.db") + ";Pooling=False"))
		{
			db.Open();
			using (SqliteCommand command = db.CreateCommand())
			{
				command.CommandText = sql;
				for (int i = 0; i < values.Length; i++)
				{
					command.Parameters.AddWithValue("$" + i, values[i]);
				}
				return Convert.ToInt64(command.ExecuteScalar());
			}
		}
	}

	public long Item(string id)
	{
		return Query("SELECT count FROM ItemConfig WHERE id = $0", id);
	}

	public string Prefs()
	{
		return File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.json"));
	}

	public string Pref(string key)
	{
		using (JsonDocument prefs = JsonDocument.Parse(Prefs()))
		{
			return prefs.RootElement.GetProperty(key)[1].GetString();
		}
	}

	/// <summary>
	/// Saves the named new-player hints as followed (T_ and the class name, 1), as the game does
	/// when one ends, for a player past them.
	/// </summary>
	public void Seen(params string[] hints)
	{
		string file = Path.Combine(Dir, "PlayerPrefs.json");
		JsonObject prefs = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
		foreach (string hint in hints)
		{
			prefs["T_" + hint] = new JsonArray("i", "1");
		}
		Directory.CreateDirectory(Dir);
		File.WriteAllText(file, prefs.ToJsonString());
	}

	/// <summary>
	/// What each `show` printed, in order.
	/// </summary>
	public static string[] Shows(string output)
	{
		return output.Split("> show").Skip(1).ToArray();
	}

	/// <summary>
	/// The line `show` printed for the enemy with that spawn id.
	/// </summary>
	public static string Enemy(string show, string id)
	{
		return Regex.Match(show, "enemy " + id + " [^\n]*").Value;
	}
}
