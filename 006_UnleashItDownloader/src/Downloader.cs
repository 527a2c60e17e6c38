/*
 * Downloads a setup archive over FTP in a dialog, unpacks it into the temp folder and starts the
 * setup program inside it. The form's Load handler starts a worker thread running StartDownload,
 * which connects, receives the file, unzips it, deletes the archive, launches the setup and closes
 * the form. Step text and transfer progress raised on that thread are moved onto the UI thread
 * through Invoke before they touch the label or the progress bar. If the download fails, the
 * worker hands control to ReportFailure on the UI thread and stops.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Ftp;
using ICSharpCode.SharpZipLib.Zip;

namespace UnleashIt.Downloader
{
	public class frmDownload: System.Windows.Forms.Form 
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblDownloadMessage;
		private System.Windows.Forms.GroupBox grpProgres;
		public delegate void DownloadDelegate();
		private delegate void MessageDelegate(string message);
		private Skybound.VisualStyles.VisualStyleProvider visualStyleProvider1;
		private System.Windows.Forms.ProgressBar pbStatus;
		private System.Windows.Forms.Label lblMessage;

		public frmDownload()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmDownload));
			this.lblDownloadMessage = new System.Windows.Forms.Label();
			this.grpProgres = new System.Windows.Forms.GroupBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.pbStatus = new System.Windows.Forms.ProgressBar();
			this.visualStyleProvider1 = new Skybound.VisualStyles.VisualStyleProvider();
			this.grpProgres.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblDownloadMessage
			// 
			this.lblDownloadMessage.Location = new System.Drawing.Point(8, 8);
			this.lblDownloadMessage.Name = "lblDownloadMessage";
			this.lblDownloadMessage.Size = new System.Drawing.Size(384, 23);
			this.lblDownloadMessage.TabIndex = 0;
			this.lblDownloadMessage.Text = "Please wait while the Unleash It update downloads...";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblDownloadMessage, true);
			// 
			// grpProgres
			// 
			this.grpProgres.Controls.Add(this.lblMessage);
			this.grpProgres.Controls.Add(this.pbStatus);
			this.grpProgres.Location = new System.Drawing.Point(8, 24);
			this.grpProgres.Name = "grpProgres";
			this.grpProgres.Size = new System.Drawing.Size(376, 88);
			this.grpProgres.TabIndex = 1;
			this.grpProgres.TabStop = false;
			this.grpProgres.Text = "Progress";
			this.visualStyleProvider1.SetVisualStyleSupport(this.grpProgres, true);
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(16, 56);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(344, 23);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "Starting download...";
			this.visualStyleProvider1.SetVisualStyleSupport(this.lblMessage, true);
			// 
			// pbStatus
			// 
			this.pbStatus.Location = new System.Drawing.Point(16, 24);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(344, 23);
			this.pbStatus.TabIndex = 0;
			// 
			// frmDownload
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(394, 120);
			this.ControlBox = false;
			this.Controls.Add(this.grpProgres);
			this.Controls.Add(this.lblDownloadMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmDownload";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Download Unleash It Update";
			this.Load += new System.EventHandler(this.frmDownload_Load);
			this.grpProgres.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void StartDownload()
		{
			UnleashIt.Common.DataCollection.Collect.CollectDownload();
			string tempFolder = "";
			string tempFile = "";

			tempFolder = System.IO.Path.GetTempPath();
			tempFile = tempFolder + @"\UnleashIt.zip";

			Xceed.Ftp.Licenser.LicenseKey = @"";
			Xceed.Ftp.FtpClient client = new Xceed.Ftp.FtpClient();
			client.FileTransferStatus += new FileTransferStatusEventHandler(ftp_FileTransferStatus);
			try
			{
				SetMessage("Connecting to downloads.example...");
				client.Connect("downloads.example");
				client.Login("downloaduser", "<ftp-password>");
				client.ReceiveFile("UnleashIt.zip", tempFile);		
			}
			catch (Exception)
			{
				// The message box and the closing window belong to the UI thread: under Mono a
				// window opened or closed from this thread can hang or crash the program.
				this.Invoke(new DownloadDelegate(ReportFailure));
				// The finally block still runs after this return, so the client is disconnected on
				// failure too, while the unzip and launch steps are skipped.
				return;
			}
			finally
			{
				SetMessage("Disconnecting from downloads.example...");
				client.Disconnect();
			}

			SetMessage("Unzipping setup file...");
			UnzipFile(tempFile);
			System.IO.File.Delete(tempFile);

			SetMessage("Launching setup file...");
			System.Diagnostics.Process.Start(tempFolder + @"\UnleashItSetup.exe");
			// Closing is marshalled to the UI thread; Application.Run in Main returns once this
			// main form closes.
			this.Invoke(new DownloadDelegate(this.Close));
		}

		private void ReportFailure()
		{
			MessageBox.Show("There was a problem retrieving the setup file. Please visit http://downloads.example/unleashit to download the update manually.");
			this.Close();
		}

		/// <summary>
		/// Shows a step of the download; the label belongs to the UI thread, and the download
		/// thread hands the text over to it.
		/// </summary>
		private void SetMessage(string message)
		{
			if (this.InvokeRequired)
				this.Invoke(new MessageDelegate(SetMessage), new object[] {message});
			else
				this.lblMessage.Text = message;
		}

		/// <summary>
		/// The FTP client raises this on the worker thread, so the handler first re-invokes itself
		/// on the UI thread with the same arguments. Sizes are divided by 1000, so 2,500,000 of
		/// 5,000,000 bytes shows as 2500 KB of 5000 KB. The bar takes the library's percentage,
		/// which fits its default 0 to 100 range.
		/// </summary>
		private void ftp_FileTransferStatus(object sender, FileTransferStatusEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new FileTransferStatusEventHandler(ftp_FileTransferStatus), new object[] {sender, e});
				return;
			}
			this.lblMessage.Text = "Downloading file: " + (e.BytesTransferred / 1000) + " KB of " + (e.BytesTotal / 1000) + " KB; " + (e.BytesPerSecond / 1000) + " KB/sec";
			this.pbStatus.Value = (int)e.BytesPercent;
		}

		private void frmDownload_Load(object sender, System.EventArgs e)
		{
			// Processes pending window messages before the worker thread starts.
			Application.DoEvents();
			System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(StartDownload));
			t.Start();
		}

		/// <summary>
		/// Extracts every archive entry into the archive's own folder, recreating the entry's
		/// subfolders, and copies each file's bytes in 2048-byte chunks.
		/// </summary>
		private void UnzipFile(string fileName)
		{
			ZipInputStream s = new ZipInputStream(System.IO.File.OpenRead(fileName));
			try
			{
				ZipEntry theEntry;
				while ((theEntry = s.GetNextEntry()) != null)
				{
					string dirName = System.IO.Path.GetDirectoryName(theEntry.Name);
					string fileNameOut = System.IO.Path.GetFileName(theEntry.Name);
					string outFolder = System.IO.Path.GetDirectoryName(fileName);

					if (dirName.Length > 0)
					{
						outFolder += @"\" + dirName;
						System.IO.Directory.CreateDirectory(outFolder);
					}

					// A folder-only entry has an empty file name, so it only creates its
					// directory.
					if (fileNameOut != String.Empty)
					{
						outFolder += @"\" + fileNameOut;

						System.IO.FileStream streamWriter = System.IO.File.Create(outFolder);

						try
						{
							int size = 2048;
							byte[] data = new byte[2048];
							while (true)
							{
								// Read returns 0 at the end of the current entry rather than the
								// whole archive, so the outer loop then moves on with
								// GetNextEntry.
								size = s.Read(data, 0, data.Length);
								if (size > 0)
								{
									streamWriter.Write(data, 0, size);
								}
								else
								{
									break;
								}
							}
						}
						finally
						{
							streamWriter.Close();
						}
					}
				}
			}
			finally
			{
				s.Close();
			}
		}
	}

	public class Startup
	{
		public static void Main(String[] args)
		{
            Skybound.VisualStyles.VisualStyleProvider.EnableVisualStyles(); 
		
			Application.Run(new frmDownload());
		}
	}
}
