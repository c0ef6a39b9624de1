/*
 * Defines an empty form with a fixed client size and name; it has no controls or event handlers of
 * its own, so whatever the form signals has to be picked up by the code that creates it.
 */
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using Microsoft.Win32;

namespace MyForm {
// This form serves as a trigger once all plugins and the main form are loaded.  The sysinfo
// plugin creates instance of this form once all other forms have callled showdialog()
// and have started their message loops.  When we get OnCreateControl from this form,
// we know everything is loaded and we can do some work.
public class CreatedForm : Form {
	public CreatedForm()
	{
		// The designer setup must run in the constructor so the size and name are set before the
		// form is created and shown.
		InitializeComponent();
	}

	#region Windows Form Designer generated code
	//Required method for Designer support - do not modify the contents of this method with the code editor.
	private void InitializeComponent()
	{
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(292, 266);
		this.Name = "CreatedForm";
	}
	#endregion
}
}
