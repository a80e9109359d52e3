/*
 * Checks the font list, the font dialog and font serialization against the installed families,
 * which must include DejaVu Sans Mono and DejaVu Sans.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Dart.PowerTCP.Emulation;
using Xunit;
using FontDialog = Dart.PowerTCP.Emulation.FontDialog;

public class FontTests
{
	[Fact]
	public void FontListHoldsTheFixedPitchFamiliesWithTheirCharacterSets()
	{
		Dart.PowerTCP.Emulation.Font[] fonts = Dart.PowerTCP.Emulation.Font.GetFonts( true );
		// With true only fixed-pitch families appear: the monospaced DejaVu face is listed and the
		// proportional one is not, and the unfiltered list is longer.
		Assert.Contains( fonts, f => f.Name == "DejaVu Sans Mono" );
		Assert.DoesNotContain( fonts, f => f.Name == "DejaVu Sans" );
		Assert.Equal( fonts.Select( f => f.Name ).OrderBy( n => n, StringComparer.Ordinal ), fonts.Select( f => f.Name ) );
		Assert.All( fonts, f => Assert.Contains( CharSet.Western, f.ExistingCharSets.Cast<CharSet>() ) );
		Assert.True( Dart.PowerTCP.Emulation.Font.GetFonts( false ).Length > fonts.Length );
	}

	[Fact]
	public void DialogClosedWithOkGivesTheChosenFontAndApplyRaisesTheDialogsApply()
	{
		using ( FontDialog dialog = new FontDialog { ShowApply = true } )
		{
			dialog.Font = new Dart.PowerTCP.Emulation.Font( "DejaVu Sans Mono", 14 );
			object sender = null;
			dialog.Apply += ( s, e ) => sender = s;
			// ShowDialog is modal, so a Windows Forms timer, whose ticks run inside the dialog's
			// message loop, clicks Apply and then OK; it stops first so that it fires once.
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				timer.Stop();
				Form form = Application.OpenForms.OfType<FontForm>().Single();
				form.Controls.OfType<Button>().Single( b => b.Text == "Apply" ).PerformClick();
				form.Controls.OfType<Button>().Single( b => b.Text == "OK" ).PerformClick();
			};
			timer.Start();
			Assert.Equal( DialogResult.OK, dialog.ShowDialog() );
			// The Apply handler's sender is the FontDialog component, not the form that holds the
			// buttons.
			Assert.Same( dialog, sender );
			Assert.Equal( "DejaVu Sans Mono", dialog.Font.Name );
			Assert.Equal( 14f, dialog.Font.Size );
		}
	}

	[Fact]
	public void SerializedFontReadsBackEqual()
	{
		var font = new Dart.PowerTCP.Emulation.Font( "DejaVu Sans Mono", 11.5f, FontStyle.Bold, CharSet.Cyrillic );
		var stream = new MemoryStream();
		// The round trip needs the font type to be serializable by BinaryFormatter, and it
		// compares name, size and character sets.
		new BinaryFormatter().Serialize( stream, font );
		stream.Position = 0;
		var copy = (Dart.PowerTCP.Emulation.Font)new BinaryFormatter().Deserialize( stream );
		Assert.Equal( font.Name, copy.Name );
		Assert.Equal( font.Size, copy.Size );
		Assert.Equal( font.ExistingCharSets.Cast<CharSet>(), copy.ExistingCharSets.Cast<CharSet>() );
	}
}
