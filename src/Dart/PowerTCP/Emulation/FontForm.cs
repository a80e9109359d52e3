/*
 * Lets the user pick a fixed-pitch face, one of that face's character sets and a point size, and
 * turns the picks into a new Font through FontEx. Choosing a face refills the character-set list,
 * so FontEx's setter must choose the face before the set. Apply raises its event and leaves the
 * form open, while OK and Cancel close it with their DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dart.PowerTCP.Emulation
{
	/// <summary>
	/// The form a FontDialog shows: the fixed-pitch fonts, the chosen font's character sets and a
	/// size, with OK, Cancel and, while ShowApply is set, Apply.
	/// </summary>
	public class FontForm : Form
	{
		private ListBox fonts = new ListBox { Left = 8, Top = 8, Width = 220, Height = 200 };
		private ListBox charSets = new ListBox { Left = 236, Top = 8, Width = 140, Height = 150 };
		/// <summary>
		/// Sizes run from 4 to 72, shown to one decimal place, starting at 10.
		/// </summary>
		private NumericUpDown size = new NumericUpDown { Left = 236, Top = 166, Width = 60, Minimum = 4, Maximum = 72, DecimalPlaces = 1, Value = 10 };
		private Button apply = new Button { Text = "Apply", Left = 236, Top = 216, Width = 70, Visible = false };

		public event EventHandler Apply;

		public FontForm()
		{
			this.Text = "Font";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ClientSize = new Size( 384, 248 );
			Button ok = new Button { Text = "OK", Left = 8, Top = 216, Width = 70, DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", Left = 86, Top = 216, Width = 70, DialogResult = DialogResult.Cancel };
			this.AcceptButton = ok;
			this.CancelButton = cancel;
			this.fonts.Items.AddRange( Dart.PowerTCP.Emulation.Font.GetFonts( true ) );
			// Every face change rebuilds the set list from the chosen font's sets, skipping
			// duplicates, and then selects the first entry.
			this.fonts.SelectedIndexChanged += delegate
			{
				this.charSets.Items.Clear();
				Font chosen = this.fonts.SelectedItem as Font;
				if ( chosen != null )
				{
					foreach ( object charSet in chosen.ExistingCharSets )
						if ( !this.charSets.Items.Contains( charSet ) ) this.charSets.Items.Add( charSet );
					this.charSets.SelectedIndex = 0;
				}
			};
			this.apply.Click += delegate { if ( this.Apply != null ) this.Apply( this, EventArgs.Empty ); };
			this.Controls.AddRange( new Control[] { this.fonts, this.charSets, this.size, ok, cancel, this.apply } );
			// Selecting the first face after the handler is attached fills the set list for that
			// face.
			if ( this.fonts.Items.Count > 0 ) this.fonts.SelectedIndex = 0;
		}

		/// <summary>
		/// The chosen font, in the chosen character set and size.
		/// </summary>
		public Font FontEx
		{
			get
			{
				Font chosen = this.fonts.SelectedItem as Font;
				if ( chosen == null ) return null;
				// When no set is selected, the font is made with CharSet.All.
				CharSet charSet = this.charSets.SelectedItem is CharSet ? (CharSet)this.charSets.SelectedItem : CharSet.All;
				return new Font( chosen.Name, (float)this.size.Value, FontStyle.Regular, charSet );
			}
			set
			{
				if ( value == null ) return;
				for ( int i = 0; i < this.fonts.Items.Count; i++ )
					if ( ( (Font)this.fonts.Items[i] ).Name == value.Name ) this.fonts.SelectedIndex = i;
				// This runs after the face is chosen because that choice rebuilt the set list; a
				// set the face does not offer leaves the list's selection as it was.
				if ( this.charSets.Items.Contains( value.CharSet ) ) this.charSets.SelectedItem = value.CharSet;
				// The size is clamped into the control's range, since NumericUpDown rejects values
				// outside it: 100 becomes 72 and 2 becomes 4.
				this.size.Value = Math.Max( this.size.Minimum, Math.Min( this.size.Maximum, (decimal)value.Size ) );
			}
		}

		public bool ShowApply
		{
			get { return this.apply.Visible; }
			set { this.apply.Visible = value; }
		}

		public void Destroy()
		{
			this.Dispose();
		}
	}
}
