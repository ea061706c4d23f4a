using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start (stubs/Player) as the README does, in its own process with its own saved-data
/// folder, feeding it typed commands; returns what it printed.
/// </summary>
public class Play
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "archery-" + Guid.NewGuid().ToString("N"));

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
}
