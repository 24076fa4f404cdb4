/*
 * Integration tests drive a real robot through Robot on the serial port named by ROBOT_PORT,
 * reading its text replies through Robot.Port. They check the port settings, that a blink count
 * set before Open still brings its reply, how DataReceived is forwarded, and that repeated Open,
 * Close and Dispose calls do not throw.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using Misatec.Serial.IO;
using Xunit;

public class RobotTests
{
    string port = Environment.GetEnvironmentVariable("ROBOT_PORT");

    Robot NewRobot()
    {
        Robot robot = new Robot();
        robot.SerialPortName = port;
        // Five seconds, so a missing reply makes ReadLine throw TimeoutException instead of
        // hanging the test.
        robot.Port.ReadTimeout = 5000;
        return robot;
    }

    [Fact]
    public void OpenUsesPortNameAndSettings()
    {
        Robot robot = NewRobot();
        // A made-up port name must fail with IOException, and the same Robot must still open once
        // the real name is set back.
        robot.SerialPortName = port + ".missing";
        Assert.Throws<IOException>(() => robot.Open());
        robot.SerialPortName = port;
        robot.Open();
        robot.Open();
        SerialPort p = robot.Port;
        Assert.True(p.IsOpen);
        Assert.Equal(port, p.PortName);
        Assert.Equal(new object[] { 9600, 8, Parity.None, StopBits.One, Handshake.None }, new object[] { p.BaudRate, p.DataBits, p.Parity, p.StopBits, p.Handshake });
        robot.Dispose();
    }

    [Fact]
    public void SetNumberOfBlinksSendsCountLine()
    {
        Robot robot = NewRobot();
        // The count is set while the port is closed, yet the test expects its reply after Open.
        robot.SetNumberOfBlinks(3);
        robot.Open();
        Assert.Equal("blinked 3", robot.Port.ReadLine());
        Assert.Equal(9600, robot.Port.BaudRate);
        robot.Dispose();
    }

    [Fact]
    public void DataReceivedForwardsWithRobotAsSender()
    {
        Robot robot = NewRobot();
        robot.Open();
        // Closing and reopening first shows that forwarding still works after a reopen.
        robot.Close();
        robot.Open();
        MethodInfo raise = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
        object[] args = { null };
        // Mono's SerialPort never raises DataReceived on Linux, so raise it as the port does on Windows.
        raise.Invoke(robot.Port, args);
        Robot sender = null;
        string line = null;
        int calls = 0;
        robot.DataReceived += (r, e) => { calls++; sender = r; line = r.Port.ReadLine(); };
        robot.SetNumberOfBlinks(4);
        raise.Invoke(robot.Port, args);
        Assert.Same(robot, sender);
        Assert.Equal("blinked 4", line);
        Assert.Equal(1, calls);
        robot.Dispose();
    }

    [Fact]
    public void CloseAndDisposeClosePort()
    {
        Robot robot = NewRobot();
        robot.Open();
        robot.Close();
        Assert.False(robot.Port.IsOpen);
        // A second Close, and Open after Close, must both work, and Dispose must be safe to
        // repeat.
        robot.Close();
        robot.Open();
        robot.Dispose();
        Assert.False(robot.Port.IsOpen);
        robot.Dispose();
    }
}
