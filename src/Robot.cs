/*
 * Wraps a serial port for sending to a device. The first Open applies the line settings and
 * subscribes the receive handler, then opens the port under the stored name. Incoming data is
 * re-raised as DataReceived with this Robot as sender. SetNumberOfBlinks opens the port on demand
 * and writes a number as a text line.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO.Ports;

namespace Misatec.Serial.IO
{
    public class Robot
    {
        /// <summary>
        /// Set by Initialize, so the settings and handler subscription happen once per instance,
        /// even across Close and Open cycles.
        /// </summary>
        protected bool m_bolInitialized;
        protected string m_strSerialPortName;
        public delegate void RobotDataReceivedEventHandler(Robot robot, System.IO.Ports.SerialDataReceivedEventArgs e);
        public event RobotDataReceivedEventHandler DataReceived;
        public System.IO.Ports.SerialPort Port
        {
            get
            {
                return m_prtSerial;
            }
        }
        public string SerialPortName
        {
            get
            {
                return m_strSerialPortName;
            }
            set
            {
                m_strSerialPortName = value;
            }
        }

        /// <summary>
        /// The name is assigned only in Open, so changing SerialPortName while the port is open
        /// takes effect only after it is closed and reopened.
        /// </summary>
        protected System.IO.Ports.SerialPort m_prtSerial = new System.IO.Ports.SerialPort();

            public Robot() {
            CommonInit();
           }

            protected void CommonInit() {
            m_strSerialPortName = "COM1";
          }

            private void Initialize() {
            m_prtSerial.BaudRate = 9600;
            m_prtSerial.Parity = Parity.None;
            m_prtSerial.StopBits = StopBits.One;
            m_prtSerial.DataBits = 8;
            m_prtSerial.Handshake = Handshake.None;
            m_prtSerial.DataReceived += new SerialDataReceivedEventHandler(m_prtSerial_DataReceived);
            m_bolInitialized = true;
           }

        /// <summary>
        /// Opens the port if needed.
        /// </summary>
        public void SetNumberOfBlinks(int i)
        {
            if (!m_prtSerial.IsOpen)
            {
                Open();
            }

            // For example, 5 is sent as "5" followed by the port's NewLine.
            m_prtSerial.WriteLine(i.ToString());
        }
            public void Open() {
            if (!m_bolInitialized) {
                Initialize();
            }
            if (!m_prtSerial.IsOpen) {
                m_prtSerial.PortName = m_strSerialPortName;
                m_prtSerial.Open();
            }
           }

            public void Close() {
            if(m_prtSerial.IsOpen) {
                m_prtSerial.Close();
            }
           }

            /// <summary>
            /// Only closes the port, so Open can reopen it afterward.
            /// </summary>
            public void Dispose() {
            Close();
           }

        private void m_prtSerial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // This runs on the thread SerialPort raises DataReceived on, not the UI thread. With
            // no subscribers, the received data is left unread.
            if (DataReceived!= null)
            {
                DataReceived(this, e);
            }
        }
    }
}
