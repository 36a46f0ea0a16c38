namespace HB
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class NoteForm : global::System.Windows.Forms.Form
	{

		[global::System.Diagnostics.DebuggerNonUserCode()]
		public NoteForm()
		{
			__ENCAddToList(this);
			InitializeComponent();
		}
		[global::System.Diagnostics.DebuggerNonUserCode()]
		private static void __ENCAddToList(object value)
		{
			int i;
			int readIndex;
			System.Collections.Generic.List<System.WeakReference> list = global::HB.NoteForm.__ENCList;
			bool lockTaken = false;
			int num;
			try
			{
				System.Threading.Monitor.Enter(list, ref lockTaken);
				if (global::HB.NoteForm.__ENCList.Count == global::HB.NoteForm.__ENCList.Capacity)
				{
					i = 0;
					num = global::HB.NoteForm.__ENCList.Count - 1;
					readIndex = 0;
					while (readIndex <= num)
					{
						if (global::HB.NoteForm.__ENCList[readIndex].IsAlive)
						{
							if (readIndex != i)
							{
								global::HB.NoteForm.__ENCList[i] = global::HB.NoteForm.__ENCList[readIndex];
							}
							i = checked(i + 1);
						}
						readIndex = checked(readIndex + 1);
					}
					global::HB.NoteForm.__ENCList.RemoveRange(i, global::HB.NoteForm.__ENCList.Count - i);
					global::HB.NoteForm.__ENCList.Capacity = global::HB.NoteForm.__ENCList.Count;
				}
				global::HB.NoteForm.__ENCList.Add(new System.WeakReference(global::System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value)));
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(list);
				}
			}
		}
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				int disposeComponents;
				if (!disposing || this.components == null)
				{
					disposeComponents = 0;
				}
				else
				{
					disposeComponents = 1;
				}

				if (disposeComponents != 0)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		// メモ : 以下のプロシージャは Windows フォーム デザイナで必要です。
		// 変更するには、Windows フォーム デザイナを使用してください。  
		// コード エディタを使用して変更しないでください。
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::HB.NoteForm));
			this.Label1 = new global::System.Windows.Forms.Label();
			this.Label2 = new global::System.Windows.Forms.Label();
			this.Button1 = new global::System.Windows.Forms.Button();
			this.SuspendLayout();
			this.Label1.AutoSize = true;
			this.Label1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 11.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.Label1.ForeColor = global::System.Drawing.Color.Blue;
			this.Label1.Location = new global::System.Drawing.Point(187, 9);
			this.Label1.Name = "Label1";
			this.Label1.Size = new global::System.Drawing.Size(124, 162);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "\r\n\r\n◆◆ HB ◆◆\r\n\r\n" + "  version: hb0.1\r\n\r\n  © 2014   I.Lanvano\r\nAll rights reserved\r\n\r\n";
			this.Label2.AutoSize = true;
			this.Label2.Location = new global::System.Drawing.Point(21, 211);
			this.Label2.Name = "Label2";
			this.Label2.Size = new global::System.Drawing.Size(470, 208);
			this.Label2.TabIndex = 1;
			this.Label2.Text = resources.GetString("Label2.Text");
			this.Button1.BackColor = global::System.Drawing.Color.FromArgb(192, 255, 255);
			this.Button1.Location = new global::System.Drawing.Point(416, 451);
			this.Button1.Name = "Button1";
			this.Button1.Size = new global::System.Drawing.Size(75, 23);
			this.Button1.TabIndex = 2;
			this.Button1.Text = "OK";
			this.Button1.UseVisualStyleBackColor = false;
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = global::System.Drawing.Color.White;
			this.ClientSize = new global::System.Drawing.Size(503, 486);
			this.Controls.Add(this.Button1);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.Label1);
			this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "NoteForm";
			this.Text = "Note";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal virtual global::System.Windows.Forms.Label Label1
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._Label1;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Label1 = value;
			}
		}
		internal virtual global::System.Windows.Forms.Label Label2
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._Label2;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				this._Label2 = value;
			}
		}
		internal virtual global::System.Windows.Forms.Button Button1
		{
			[global::System.Diagnostics.DebuggerNonUserCode()]
			get
			{
				return this._Button1;
			}
			[global::System.Diagnostics.DebuggerNonUserCode()]
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				global::System.EventHandler value2 = new global::System.EventHandler(this.Button1_Click);
				if (this._Button1 != null)
				{
					this._Button1.Click -= value2;
				}
				this._Button1 = value;
				if (this._Button1 != null)
				{
					this._Button1.Click += value2;
				}
			}
		}
		private void Button1_Click(object sender, global::System.EventArgs e)
		{
			this.Close();
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("Label1")]
		private global::System.Windows.Forms.Label _Label1;

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("Label2")]
		private global::System.Windows.Forms.Label _Label2;

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("Button1")]
		private global::System.Windows.Forms.Button _Button1;
		private static global::System.Collections.Generic.List<global::System.WeakReference> __ENCList = new global::System.Collections.Generic.List<global::System.WeakReference>();
		private global::System.ComponentModel.IContainer components;
	}
}
