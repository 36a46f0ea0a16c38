// Example: another program showing the library's note dialog; OK closes it.
using System;
using System.Windows.Forms;

static class Program
{
	[STAThread]
	static void Main()
	{
		Application.EnableVisualStyles();
		Application.Run(new HB.NoteForm());
	}
}
