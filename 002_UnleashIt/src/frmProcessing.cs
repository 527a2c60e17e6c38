/*
 * Shows a modal wait dialog whose progress bar cycles without end, so it signals that work is
 * going on rather than how much is done. On load a background thread ticks every 100 ms and passes
 * each tick to the UI thread. Closing, disposing or cancelling the dialog aborts that thread.
 * Pressing Cancel or Escape raises Cancelled for the owner before the dialog closes with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UnleashIt
{
	public class frmProcessing : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancel;
        private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
        private System.Windows.Forms.ProgressBar pbStatus;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created in frmProcessing_Load and null until then, which is why Dispose checks it before
        /// aborting.
        /// </summary>
        private System.Threading.Thread m_progressThread;

		public frmProcessing()
		{

			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{

			if( disposing && (components != null) )
			{
				components.Dispose();
			}

            // StartProgressBar never ends on its own, so its thread is aborted here as well.
            if (m_progressThread != null)
            {
                m_progressThread.Abort();
            }

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Currently processing your request. Please wait while it finishes...";
            this.visualStyleProvider1.SetVisualStyleSupport(this.label1, true);
            // 
            // pbStatus
            // 
            this.pbStatus.Location = new System.Drawing.Point(8, 32);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(240, 23);
            this.pbStatus.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(256, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.visualStyleProvider1.SetVisualStyleSupport(this.btnCancel, true);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmProcessing
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(338, 64);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pbStatus);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmProcessing";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Processing...";
            this.Load += new System.EventHandler(this.frmProcessing_Load);
            this.Closed += new System.EventHandler(this.frmProcessing_Closed);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Lets Increment queue a call to itself on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void IncrementDelegate();

        private void frmProcessing_Load(object sender, System.EventArgs e)
        {
        
            pbStatus.Maximum = 100;
            m_progressThread = new System.Threading.Thread(new System.Threading.ThreadStart(StartProgressBar));
            // The bar never keeps the program running by itself.
            m_progressThread.IsBackground = true;
            m_progressThread.Start();

        }

        private void frmProcessing_Closed(object sender, System.EventArgs e)
        {
            // A dialog closed by its caller is only hidden, so the bar stops here, not at Dispose.
            m_progressThread.Abort();
        }

        private void StartProgressBar()
        {

            try
            {
                // Loops until the thread is aborted, and the empty catch lets the abort end the
                // thread quietly. Each pass moves the bar 5 of 100, so a full sweep takes 20
                // ticks, about two seconds.
                while (true)
                {
                    Increment();
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch
            {
            }
        
        }

        /// <summary>
        /// Raised only from btnCancel_Click, so subscribers hear of a cancel by the user and not of
        /// a close by the caller.
        /// </summary>
        public event System.EventHandler Cancelled;
        protected virtual void OnCancelled(System.EventArgs e)
        {
            if (Cancelled != null)
            {
                Cancelled (this, e);
            }
        }

        private void Increment()
        {
            // When called from the worker thread, the method posts itself to the UI thread without
            // waiting and returns, so the worker never blocks on the form.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new IncrementDelegate(Increment));
                return;
            }

            // Wraps around: at 95 the bar moves to 100, and on the next tick 100 >= 100 resets it
            // to Minimum (0) and then sets it to 5.
            if (pbStatus.Value >= pbStatus.Maximum)
            {
                pbStatus.Value = pbStatus.Minimum;
            }
            pbStatus.Value = pbStatus.Value + 5;
            Application.DoEvents();

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Stops the ticking first, lets Cancelled handlers run while the dialog is still open,
            // then closes it with Cancel.
            m_progressThread.Abort();
            OnCancelled(new System.EventArgs());
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }

}
