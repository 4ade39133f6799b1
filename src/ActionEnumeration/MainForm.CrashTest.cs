using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// Each button raises a NullReferenceException on a different kind of thread so that the
	/// application's handling of each case can be tried on its own.
	/// </summary>
	public sealed class MainForm : Form
	{
		private Button closeButton;
		private Button testWindowButton;
		private Button mainThreadButton;
		private Button workerThreadButton;
		private Button threadPoolButton;
		private Button finalizerButton;
		private Button backgroundThreadButton;
		private IContainer components = null;		
		
		public MainForm()
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			InitializeComponent();
			// Fixes the icon once for the starting DPI; OnDpiChanged repeats this whenever the
			// window moves to a monitor with another DPI.
			UpdateDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
		
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			UpdateDpi(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif
		
		private void UpdateDpi(int oldDpi, int newDpi)
		{
			Tordaza.Windows.Forms.DpiTools.FixFormIcon(this, 32);
		}

		private void mainThreadButton_Click(object sender, EventArgs e)
		{
			ThrowOnMainThread();
		}

		public static void ThrowOnThreadPool()
		{
			WaitCallback callback = new WaitCallback(ThreadPoolWork);
			ThreadPool.QueueUserWorkItem(callback);
		}

		private static void ThreadPoolWork(object state)
		{
			Console.WriteLine(StringTable.GetResourceString(501941));
			// Flushed first so the message is written before the exception below can end the
			// process.
			Console.Out.Flush();
			object o = null;
			Console.WriteLine(o.ToString());
		}

		private void testWindowButton_Click(object sender, EventArgs e)
		{
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// disposed here.
			ErrorDialog dialog = new ErrorDialog(StringTable.GetResourceString(502010), StringTable.GetResourceString(502608), StringTable.GetResourceString(502649));
			
			try
			{
				dialog.ShowDialog(this);
			}
			finally
			{
				if (dialog != null)
				{
					((IDisposable)dialog).Dispose();
				}
			}
		}

		/// <summary>
		/// On the UI thread inside a click handler, so the exception passes through the Windows
		/// Forms message loop (Application.ThreadException) rather than
		/// AppDomain.UnhandledException.
		/// </summary>
		public static void ThrowOnMainThread()
		{
			Console.WriteLine(StringTable.GetResourceString(501870));
			Console.Out.Flush();
			object o = null;
			Console.WriteLine(o.ToString());
		}

		private void workerThreadButton_Click(object sender, EventArgs e)
		{
			ThrowOnWorkerThread();
		}

		public static void ThrowOnWorkerThread()
		{
			ThreadWorker worker = new ThreadWorker();
			// Left as a foreground thread; the background button covers the IsBackground case.
			Thread thread = new Thread(new ThreadStart(worker.Crash));
			thread.Start();
		}
		
		private void threadPoolButton_Click(object sender, EventArgs e)
		{
			ThrowOnThreadPool();
		}

		private void backgroundThreadButton_Click(object sender, EventArgs e)
		{
			Thread ct = new Thread(new ThreadStart(BackgroundThreadWork));
			ct.IsBackground = true;
			ct.Start();
		}
		
		private void BackgroundThreadWork()
		{
			Console.WriteLine(StringTable.GetResourceString(501870));
			Console.Out.Flush();
			object o = null;
			Console.WriteLine(o.ToString());
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The exception surfaces later on the finalizer thread, not here. No
		/// WaitForPendingFinalizers is called, so this method returns first.
		/// </summary>
		public static void ForceFinalizerCycle()
		{
			FinalizerProbe probe = new FinalizerProbe();
			// Drops the reference so the probe is unreachable even when the JIT would extend the
			// local's lifetime.
			probe = null;
			GC.Collect();
			GC.Collect();
		}
		
		private void finalizerButton_Click(object sender, EventArgs e)
		{
			ForceFinalizerCycle();
		}

		private sealed class ThreadWorker
		{
			public ThreadWorker()
			{
			}

			public void Crash()
			{
				Console.WriteLine(StringTable.GetResourceString(503574));
				Console.Out.Flush();
				
				object o = null;
				Console.WriteLine(o.ToString());
			}
		}

		private sealed class FinalizerProbe
		{
			public FinalizerProbe()
			{
			}

			/// <summary>
			/// On .NET Framework, an exception escaping a finalizer is unhandled and ends the
			/// process.
			/// </summary>
			~FinalizerProbe()
			{
				Console.WriteLine(StringTable.GetResourceString(503645));
				Console.Out.Flush();
				object o = null;
				Console.WriteLine(o.ToString());
			}
		}
		
		/// <summary>
		/// The buttons form a 232-px column at y = 8 + 32·n (n = 0..6) for 96 DPI, and the client
		/// height 231 = 200 + 23 + 8.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainThreadButton = new System.Windows.Forms.Button();
			this.workerThreadButton = new System.Windows.Forms.Button();
			this.threadPoolButton = new System.Windows.Forms.Button();
			this.finalizerButton = new System.Windows.Forms.Button();
			this.testWindowButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.backgroundThreadButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// mainThreadButton
			// 
			this.mainThreadButton.Location = new System.Drawing.Point(8, 8);
			this.mainThreadButton.Name = StringTable.GetResourceString(502776);
			this.mainThreadButton.Size = new System.Drawing.Size(232, 23);
			this.mainThreadButton.TabIndex = 1;
			this.mainThreadButton.Text = StringTable.GetResourceString(502831);
			this.mainThreadButton.Click += new System.EventHandler(this.mainThreadButton_Click);
			// 
			// workerThreadButton
			// 
			this.workerThreadButton.Location = new System.Drawing.Point(8, 72);
			this.workerThreadButton.Name = StringTable.GetResourceString(502900);
			this.workerThreadButton.Size = new System.Drawing.Size(232, 23);
			this.workerThreadButton.TabIndex = 2;
			this.workerThreadButton.Text = StringTable.GetResourceString(502961);
			this.workerThreadButton.Click += new System.EventHandler(this.workerThreadButton_Click);
			// 
			// threadPoolButton
			// 
			this.threadPoolButton.Location = new System.Drawing.Point(8, 104);
			this.threadPoolButton.Name = StringTable.GetResourceString(503032);
			this.threadPoolButton.Size = new System.Drawing.Size(232, 23);
			this.threadPoolButton.TabIndex = 3;
			this.threadPoolButton.Text = StringTable.GetResourceString(503091);
			this.threadPoolButton.Click += new System.EventHandler(this.threadPoolButton_Click);
			// 
			// finalizerButton
			// 
			this.finalizerButton.Location = new System.Drawing.Point(8, 136);
			this.finalizerButton.Name = StringTable.GetResourceString(503160);
			this.finalizerButton.Size = new System.Drawing.Size(232, 23);
			this.finalizerButton.TabIndex = 4;
			this.finalizerButton.Text = StringTable.GetResourceString(503213);
			this.finalizerButton.Click += new System.EventHandler(this.finalizerButton_Click);
			// 
			// testWindowButton
			// 
			this.testWindowButton.Location = new System.Drawing.Point(8, 168);
			this.testWindowButton.Name = StringTable.GetResourceString(503288);
			this.testWindowButton.Size = new System.Drawing.Size(232, 23);
			this.testWindowButton.TabIndex = 5;
			this.testWindowButton.Text = StringTable.GetResourceString(503325);
			this.testWindowButton.Click += new System.EventHandler(this.testWindowButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point(8, 200);
			this.closeButton.Name = StringTable.GetResourceString(5232);
			this.closeButton.Size = new System.Drawing.Size(232, 23);
			this.closeButton.TabIndex = 6;
			this.closeButton.Text = StringTable.GetResourceString(102542);
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// backgroundThreadButton
			// 
			this.backgroundThreadButton.Location = new System.Drawing.Point(8, 40);
			this.backgroundThreadButton.Name = StringTable.GetResourceString(503376);
			this.backgroundThreadButton.Size = new System.Drawing.Size(232, 23);
			this.backgroundThreadButton.TabIndex = 7;
			this.backgroundThreadButton.Text = StringTable.GetResourceString(503427);
			this.backgroundThreadButton.Click += new System.EventHandler(this.backgroundThreadButton_Click);
			// 
			// MainForm
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(248, 231);
			this.Controls.Add(this.backgroundThreadButton);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.testWindowButton);
			this.Controls.Add(this.finalizerButton);
			this.Controls.Add(this.threadPoolButton);
			this.Controls.Add(this.workerThreadButton);
			this.Controls.Add(this.mainThreadButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.GetResourceString(58972))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.GetResourceString(503498);
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Tag = StringTable.GetResourceString(5308);
			this.Text = StringTable.GetResourceString(503535);
			this.ResumeLayout(false);
		}
	} // class
} // namespace
