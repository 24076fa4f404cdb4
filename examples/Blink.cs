using System;
using Misatec.Serial.IO;

// Blinks the robot on port args[0] once for each count that follows and prints its answers.
class Blink
{
    static void Main(string[] args)
    {
        Robot robot = new Robot();
        robot.SerialPortName = args[0];
        robot.Open();
        for (int i = 1; i < args.Length; i++)
        {
            robot.SetNumberOfBlinks(int.Parse(args[i]));
            Console.WriteLine(robot.Port.ReadLine());
        }
        robot.Dispose();
    }
}
