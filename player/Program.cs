// The start: `dotnet run --project player [COMMANDS.txt]` builds the Boot scene and runs the commands
// read from the file, or from standard input, one a line (see Player.cs).
using System;
using System.IO;
using System.Text;

class Program
{
	static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		TextReader input = args.Length > 0 ? new StreamReader(args[0], Encoding.UTF8) : Console.In;
		Player.Boot();
		string line;
		while (!Player.Quitted && (line = input.ReadLine()) != null)
		{
			string cmd = line.Trim();
			if (cmd.Length == 0 || cmd.StartsWith("#")) continue;
			Console.WriteLine("> " + cmd);
			Player.Execute(cmd);
		}
	}
}
