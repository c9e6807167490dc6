// The example program: plays the Unity player's part for Cards. Start: dotnet run --project example [-- --seed N]; then type one command a line.
using System;

public static class Program
{
	public static void Main (string[] _args)
	{
		int _at = Array.IndexOf(_args, "--seed");
		Host _host = new Host(_at >= 0 && _at + 1 < _args.Length ? int.Parse(_args[_at + 1]) : (int?) null);
		Console.WriteLine("commands: play N, draw, take, rclick, enter, pick N, esc, pause, restart, menu, wait S, quit");
		Console.Write(_host.Screen() + "> ");
		string _line;
		while ((_line = Console.ReadLine()) != null && _line.Trim() != "quit")
			Console.Write(_host.Command(_line) + "> ");
	}
}
