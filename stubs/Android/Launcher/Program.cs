// Stands in for the phone in a terminal: starts the app and reads commands from standard input.
using System;
using System.Collections.Generic;
using Galnoro.Launcher;

var settings = new List<string>();
for (var i = 0; i < args.Length; i += 2)
{
    if (i + 1 == args.Length)
    {
        Console.Error.WriteLine($"{args[i]} needs a value");
        return 2;
    }
    switch (args[i])
    {
        case "--setting":
            settings.Add(args[i + 1]);
            break;
        case "--facebook-account":
            Phone.FacebookAccount = args[i + 1];
            break;
        case "--google-account":
            Phone.GoogleAccount = args[i + 1];
            break;
        default:
            Console.Error.WriteLine($"unknown option {args[i]}");
            return 2;
    }
}

using var phone = new Phone();
Console.WriteLine(phone.Start(settings.ToArray()));
string command;
while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
{
    if (command.Trim().Length == 0)
        continue;
    Console.WriteLine($"> {command}");
    Console.WriteLine(phone.Do(command));
}
return 0;
