/*
 * Form that runs one firmware upgrade over a serial port. The START button builds the ISP
 * configuration and event callbacks from the port name and binary given to the constructor, then
 * starts the ISP. The callbacks append info text and draw progress on the label. On a status
 * report they show a message, set the dialog result, dispose the ISP and close. Closing is refused
 * from the first click until a status arrives.
 */
using System;
using System.Windows.Forms;

namespace BraroTec
{
    public partial class FormUpdate : Form
    {
        /// <summary>
        /// Created on the START click and disposed in OnStatusChange.
        /// </summary>
        ISP isp;
        string portName;
        byte[] bin;
        /// <summary>
        /// Never set back to true, so START runs the upgrade at most once per form.
        /// </summary>
        bool ispEnable = true;
        /// <summary>
        /// False while the upgrade runs, and FormUpdate_FormClosing cancels any close during that
        /// time.
        /// </summary>
        bool closeWindowEnable = true;
        public FormUpdate(string info,string portName,byte[] bin)
        {
            InitializeComponent();
            textBoxInfo.Text = info;
            this.portName = portName;
            this.bin = bin;
        }
        private void FormUpdate_Load(object sender, EventArgs e)
        {


        }

        private void buttonSTART_Click(object sender, EventArgs e)
        {
            if (!ispEnable)
            {
                return;
            }
            ispEnable = false;
            closeWindowEnable = false;
            textBoxInfo.Text = "";

            IspConfig ispConfig = new IspConfig()
            {
                BIN = bin,
                prefix = new byte[] { 0xff, 0xaa, 0xaa, 0xAA },
                portName = this.portName,
                baudRate = 250000,
                needDownloadKey = false,
                isBinEncryped = true

            };

            Events events = new Events()
            {
                OnInfoChange = OnInfoChange,
                OnStatusChange = OnStatusChange,
                OnProgressChange = OnProgressChange
            };

            isp = new ISP(ispConfig, events);
            isp.Start();
        }
        
        public void OnStatusChange(Status status)
        {
            // The call is marshalled to the UI thread and re-entered there when it arrives from
            // another thread.
            if (this.InvokeRequired)
            {
                Action action = delegate { this.OnStatusChange(status); };
                this.Invoke(action);
            }
            else
            {
                if (status == Status.PORT_FAILED)
                {
                    MessageBox.Show("Port open failed.", "Upgrade failed");
                } 
                if (status == Status.PORT_CLOSED_AT_DETECTING)
                {
                    MessageBox.Show("Port close when at deceting, please do not Pull out USB cable.", "Upgrade failed");
                } 
                if (status == Status.ISP_FAILED)
                {
                    MessageBox.Show("You need to try again, otherwise your device will not work.", "Upgrade failed");
                    DialogResult = DialogResult.Abort;
                } 
                if (status == Status.ISP_SUCCESS)
                {
                    MessageBox.Show("Upgrade Success!", "Congratulations");
                    DialogResult = DialogResult.OK;
                } 
                // Runs for every status, not only the four above, so the first status report
                // disposes the ISP and closes the form.
                isp.Dispose();
                // Must be reset before Close, or FormClosing would cancel it.
                closeWindowEnable = true;
                this.Close();
            }
        }

        public void OnProgressChange(int progress )
        {
            // No InvokeRequired check here because SetProgress marshals to the label's thread
            // itself.
            labelProgress.SetProgress(progress);
        }

        public void OnInfoChange(string info)
        {
            if (this.InvokeRequired)
            {
                Action action = delegate { this.OnInfoChange(info); };
                this.Invoke(action);
            }
            else
            {
                textBoxInfo.AppendText(info);
            }
        }

        private void FormUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!closeWindowEnable)
            {
                e.Cancel = true;
            }
        }
    }
}
