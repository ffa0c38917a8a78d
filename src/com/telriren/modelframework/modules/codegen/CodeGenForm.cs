/*
 * Shows a window where the user picks a code generator configuration file, then passes its path to
 * CodeGenerator when Generate is clicked. The chosen path is stored in the local-machine registry.
 * On Load it is read back, and that raises TextChanged, which enables Generate and stores the path
 * again. The generator writes its progress through ToOutput into the output box. Resize keeps the
 * output box's margins to the form's edges by using size differences recorded at Load.
 */
namespace com.telriren.modelframework.modules.codegen
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	using Microsoft.Win32;

	/// <summary>The CodeGenForm
	///</summary>
	[Serializable()]
	public class CodeGenForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnGenerate;
		private System.Windows.Forms.TextBox txtConfigPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtOutput;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// widthDiff and heightDiff are set once in CodeGenForm_Load as the gap between the form's
		/// size and the output box's size, and CodeGenForm_Resize subtracts them from the new form
		/// size; for example, a form width of 600 and a box width of 552 keep a gap of 48.
		/// </summary>
		private int widthDiff;
		private int heightDiff;

		public CodeGenForm()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnGenerate = new System.Windows.Forms.Button();
			this.txtConfigPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtOutput = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnGenerate
			// 
			this.btnGenerate.BackColor = System.Drawing.Color.Red;
			this.btnGenerate.Enabled = false;
			this.btnGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) 0));
			this.btnGenerate.ForeColor = System.Drawing.Color.White;
			this.btnGenerate.Location = new System.Drawing.Point(400, 40);
			this.btnGenerate.Name = "btnGenerate";
			this.btnGenerate.Size = new System.Drawing.Size(176, 23);
			this.btnGenerate.TabIndex = 0;
			this.btnGenerate.Text = "Generate";
			this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
			// 
			// txtConfigPath
			// 
			this.txtConfigPath.BackColor = System.Drawing.Color.FromArgb(((System.Byte) 224), ((System.Byte) 224), ((System.Byte) 224));
			this.txtConfigPath.Location = new System.Drawing.Point(24, 40);
			this.txtConfigPath.Name = "txtConfigPath";
			this.txtConfigPath.ReadOnly = true;
			this.txtConfigPath.Size = new System.Drawing.Size(264, 20);
			this.txtConfigPath.TabIndex = 1;
			this.txtConfigPath.Text = "";
			this.txtConfigPath.TextChanged += new System.EventHandler(this.txtConfigPath_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(296, 40);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) 0));
			this.label1.Location = new System.Drawing.Point(24, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Configuration File:";
			// 
			// txtOutput
			// 
			this.txtOutput.AcceptsReturn = true;
			this.txtOutput.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) 0));
			this.txtOutput.Location = new System.Drawing.Point(24, 112);
			this.txtOutput.Multiline = true;
			this.txtOutput.Name = "txtOutput";
			this.txtOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtOutput.Size = new System.Drawing.Size(552, 256);
			this.txtOutput.TabIndex = 5;
			this.txtOutput.Text = "";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) 0));
			this.label2.Location = new System.Drawing.Point(24, 91);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Output:";
			// 
			// CodeGenForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 411);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtOutput);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtConfigPath);
			this.Controls.Add(this.btnGenerate);
			this.MinimumSize = new System.Drawing.Size(600, 440);
			this.Name = "CodeGenForm";
			this.Text = "MLF.NET Code Generator";
			this.Resize += new System.EventHandler(this.CodeGenForm_Resize);
			this.Load += new System.EventHandler(this.CodeGenForm_Load);
			this.ResumeLayout(false);

		}
		
		/// <summary>The main entry point for the CodeGenerator application
		///</summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new CodeGenForm());
		}

		private void btnGenerate_Click(object sender, System.EventArgs e)
		{
			CodeGenerator codeGenerator = new CodeGenerator(txtConfigPath.Text);
			// The form passes itself so the generator can write lines back through ToOutput.
			codeGenerator.GenerateCode(this);
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog file = new OpenFileDialog();
      
			file.Title = "Select Code Generator Configuration File Dialog";
			// The start folder is set from the current path only when one is present; with an
			// empty box the dialog keeps its own default folder.
			if (txtConfigPath.Text.Length > 0)
			{
				file.InitialDirectory = System.IO.Path.GetDirectoryName(txtConfigPath.Text);
			}
			file.Filter = "Code Generator Config files (*.config)|*.config";
			file.FilterIndex = 1;
			file.RestoreDirectory = true;
      
			if (file.ShowDialog() == DialogResult.OK)
			{
				// Setting Text raises txtConfigPath_TextChanged, which stores the path and enables
				// Generate.
				txtConfigPath.Text= file.FileName;
			}  
		}

		private void txtConfigPath_TextChanged(object sender, System.EventArgs e)
		{
			// An empty path is the only case that disables Generate again.
			if (txtConfigPath.Text.Length == 0)
			{
				btnGenerate.Enabled = false;
			}
			else
			{ 
				RegistryKey key;
				try
				{
					// The key is opened writable; any exception here is treated the same as a
					// missing key, so the next block tries to create it.
					key = Registry.LocalMachine.OpenSubKey(@"Software\TelriRen\MLF\CodeGenerator", true);
				}
				catch
				{
					key = null;
				}

				try
				{
					if (key == null)
					{
						key = Registry.LocalMachine.CreateSubKey(@"Software\TelriRen\MLF\CodeGenerator");
					}
					key.SetValue("configPath", txtConfigPath.Text);
					key.Close();
				}
				catch
				{
					// without rights to create the key the path is used but not remembered
				}
				// Generate is enabled even when the registry write above failed.
				btnGenerate.Enabled = true;
			}
		}

		public void ToOutput(String inOutputLine)
		{
			// A multiline TextBox needs CR LF to break lines, so each bare LF is widened and every
			// call ends with exactly one line break.
			txtOutput.AppendText(inOutputLine.Replace("\n", "\r\n")   + "\r\n");
		}

		private void CodeGenForm_Resize(object sender, System.EventArgs e)
		{
			txtOutput.Width = this.Width - widthDiff;
			txtOutput.Height = this.Height - heightDiff;
		}

		private void CodeGenForm_Load(object sender, System.EventArgs e)
		{
			// The differences are taken from the layout that InitializeComponent built, before any
			// later resize, so Resize keeps those original margins.
			widthDiff = this.Width - txtOutput.Width;
			heightDiff = this.Height - txtOutput.Height;

			RegistryKey key;
			try
			{
				key = Registry.LocalMachine.OpenSubKey(@"Software\TelriRen\MLF\CodeGenerator\");
				if (key != null)
				{
					// Assigning the stored path raises TextChanged, which enables Generate and
					// writes the same value back to the registry.
					txtConfigPath.Text = (string) key.GetValue("configPath");
					key.Close();
				}
			}
			catch
			{
			}
		}
	}
}
