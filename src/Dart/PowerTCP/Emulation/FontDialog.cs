/*
 * Wraps a FontForm as a CommonDialog. The Font and ShowApply properties read and write straight
 * through to the form. RunDialog shows the form modally and reports success only when its
 * DialogResult is OK. The form's Apply event goes through OnFormApply to OnApply, which raises
 * this dialog's own Apply event. Both constructors build the form and subscribe to it before any
 * use; the container constructor also adds the dialog to that container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dart.PowerTCP.Emulation
{
	public class FontDialog : CommonDialog
	{
		private EventHandler FontApplyHandler;
		private FontForm fontForm;
		private Container components;

		public FontDialog( IContainer container ) 
		{
			this.FontApplyHandler = null;
			container.Add( this );
			this.components = new Container();
			this.fontForm = new FontForm();
			this.fontForm.Apply += new EventHandler( this.OnFormApply );
		}

		public FontDialog() 
		{
			this.FontApplyHandler = null;
			this.components = new Container();
			this.fontForm = new FontForm();
			this.fontForm.Apply += new EventHandler( this.OnFormApply );
		}
        /// <summary>
        /// Reset does nothing, so Font and ShowApply keep their current values.
        /// </summary>
        public override void Reset() { }

		public Font Font
		{
			get
			{
				return this.fontForm.FontEx;
			}
			set
			{
				this.fontForm.FontEx = value;
			}
		}

		public bool ShowApply
		{
			get
			{
				return this.fontForm.ShowApply;
			}
			set
			{
				this.fontForm.ShowApply = value;
			}
		}

		/// <summary>
		/// The form is destroyed only on explicit disposal; the check on components gates it, not fontForm.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( this.components != null )
				{
					this.fontForm.Destroy();
				}
			}
			base.Dispose( disposing );
		}

		protected override bool RunDialog( IntPtr hwndOwner )
		{
			// hwndOwner is ignored: the form is shown with no owner, and the result is read from
			// the form after it closes.
			this.fontForm.ShowDialog();
			return this.fontForm.DialogResult == DialogResult.OK;
		}


		private void OnFormApply( object sender, EventArgs e )
		{
			// Forwards the event with this dialog, not the form, as the sender.
			this.OnApply( this, e );
		}

		public event EventHandler Apply
		{
			add
			{
				// Subscribers are kept in one combined delegate, which stays null while nobody is
				// subscribed; OnApply checks for that null.
				this.FontApplyHandler = (EventHandler)Delegate.Combine( this.FontApplyHandler, value );
			}
			remove
			{
				this.FontApplyHandler = (EventHandler)Delegate.Remove( this.FontApplyHandler, value );
			}
		}

		protected void OnApply( object sender, EventArgs e )
		{
			if ( this.FontApplyHandler != null )
			{
				this.FontApplyHandler( sender, e );
			}
		}
	}
}
