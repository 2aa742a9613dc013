/*
 * Starts the trainer as the engine would and reads commands from standard input, one a line,
 * printing the screen at the start and after each; see the README for the commands. Started with
 * the argument "Tester", it starts the scene with a Tester instead and ends.
 */
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "Tester")
        {
            Scene.StartTester();
            return;
        }

        Scene scene = new Scene();
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "")
                continue;
            try
            {
                scene.Run(line);
            }
            catch (Exception e)
            {
                // As in Unity, a failing command is logged and the program goes on.
                Console.WriteLine(e.Message);
            }
            Console.Write(scene.Screen());
        }
    }
}
