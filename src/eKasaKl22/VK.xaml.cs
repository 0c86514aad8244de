/*
 * An on-screen keyboard for editing the text in MT. The text arrives through Functions.gMessage on
 * load and goes back through the same field when KLOK is pressed. Key buttons pass their caption
 * through Button_Click to InsertText, which inserts at the caret, replaces the selection, or
 * deletes one character to the left for BackSpace. The SHIFT button switches the letter captions
 * between lower and upper case, so the inserted letter follows the caption. A checkbox hides the
 * text by painting it in the background colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace eKasaKl22 {
    /// <summary>
    /// Interaction logic for VK.xaml
    /// </summary>
    public partial class VK : Window {

        /// <summary>
        /// Foreground saved at load so CBHID can restore it after hiding the text.
        /// </summary>
        Brush bForeColor;
        public VK() {
            InitializeComponent();
            
        }

        private void Window_Loaded( object sender, RoutedEventArgs e ) {
            MT.Text = Functions.gMessage; MT.Focus() ;
            // Cleared after reading, so closing without KLOK leaves gMessage empty rather than
            // holding the old text.
            Functions.gMessage = "";
            bForeColor = MT.Foreground;
        }
        private void KLOK_Click( object sender, RoutedEventArgs e ) {
            // Only this button writes the edited text back, trimmed.
            Functions.gMessage = MT.Text.Trim();
            Close();
        }

        /// <summary>
        /// The caption decides the action: "Medzera" gives a space, "BackSpace" an empty string
        /// that InsertText treats as delete, "Reset" clears the box, "Enter" a new line; any other
        /// caption is inserted as it is.
        /// </summary>
        private void Button_Click( object sender, RoutedEventArgs e ) {
            Button btn = (Button)sender;
            string S = btn.Content.ToString();
            if ( S == "Medzera" )
                    S = " ";
            if ( S == "BackSpace" )
                    S = "";
            if ( S == "Reset" )
                    MT.Clear() ;
            else {
                if ( S == "Enter" )
                     S = Environment.NewLine;
                InsertText( S );
                MT.Focus();
                Functions.DoEvents();
            }
        }

        private void InsertText( string sTextToInsert ) {
            int idx = MT.CaretIndex;
            int selLength = MT.SelectionLength;
            // An empty string means backspace; at caret 0 there is nothing to the left to delete.
            if ( sTextToInsert.Length == 0 ) {
                if ( idx == 0 )
                    return;
                //The currect textbox text minus the charater directly to the left of the caret in the textbox
                string firstString = MT.Text.Substring(0, idx-1);
                //The currect textbox text minus the charaters directly to the right of the caret in the textbox
                string secondString = MT.Text.Substring(idx);
                // Only the character left of the caret is removed, not a selection; for example
                // "abc" with the caret at 2 becomes "ac" with the caret at 1.
                MT.Text = firstString + secondString;
                MT.CaretIndex = idx-1;
                return;
            } else {
                if ( sTextToInsert.Length > 0 ) {
                    // Setting SelectedText replaces any selection, or inserts at the caret when
                    // there is none.
                    MT.SelectedText = sTextToInsert;
                    if ( selLength > 0 )
                        //Sets the selectionLength value to 0 to clear any selected text after a character is inserted into the textbox
                        MT.SelectionLength = 0;
                    //Sets the carect after the newly inserted text in the textbox
                    MT.CaretIndex = idx + sTextToInsert.Length;
                }
            }

        }

        private void KLSHIFT_Click( object sender, RoutedEventArgs e ) {
            // The SHIFT caption itself holds the state; the "off"/"on" strings must match these
            // checks.
            if ( SHIFT.Content.ToString() == "off" ) {
                ShiftUpper();
                SHIFT.Content = "on";
            } else {
                ShiftLow();
                SHIFT.Content = "off";
            }
            Functions.DoEvents();
        }

        /// <summary>
        /// Both case methods must list the same keys, or some keys would be left in the wrong case
        /// after toggling.
        /// </summary>
        private void ShiftLow() {
            //Change to lowercase
            KLľ.Content = "ľ";
            KLš.Content = "š";
            KLč.Content = "č";
            KLť.Content = "ť";
            KLž.Content = "ž";
            KLý.Content = "ý";
            KLá.Content = "á";
            KLí.Content = "í";
            KLé.Content = "é";
            KLq.Content = "q";
            KLw.Content = "w";
            KLe.Content = "e";
            KLr.Content = "r";
            KLt.Content = "t";
            KLz.Content = "z";
            KLu.Content = "u";
            KLi.Content = "i";
            KLo.Content = "o";
            KLp.Content = "p";
            KLa.Content = "a";
            KLs.Content = "s";
            KLd.Content = "d";
            KLf.Content = "f";
            KLg.Content = "g";
            KLh.Content = "h";
            KLj.Content = "j";
            KLk.Content = "k";
            KLl.Content = "l";
            KLy.Content = "y";
            KLx.Content = "x";
            KLc.Content = "c";
            KLv.Content = "v";
            KLb.Content = "b";
            KLn.Content = "n";
            KLm.Content = "m";
        }
        

        /// <summary>
        /// Upper-case counterparts of ShiftLow's captions, key for key.
        /// </summary>
        private void ShiftUpper() {
            KLľ.Content = "Ľ";
            KLš.Content = "Š";
            KLč.Content = "Č";
            KLť.Content = "Ť";
            KLž.Content = "Ž";
            KLý.Content = "Ý";
            KLá.Content = "Á";
            KLí.Content = "Í";
            KLé.Content = "É";
            KLq.Content = "Q";
            KLw.Content = "W";
            KLe.Content = "E";
            KLr.Content = "R";
            KLt.Content = "T";
            KLz.Content = "Z";
            KLu.Content = "U";
            KLi.Content = "I";
            KLo.Content = "O";
            KLp.Content = "P";
            KLa.Content = "A";
            KLs.Content = "S";
            KLd.Content = "D";
            KLf.Content = "F";
            KLg.Content = "G";
            KLh.Content = "H";
            KLj.Content = "J";
            KLk.Content = "K";
            KLl.Content = "L";
            KLy.Content = "Y";
            KLx.Content = "X";
            KLc.Content = "C";
            KLv.Content = "V";
            KLb.Content = "B";
            KLn.Content = "N";
            KLm.Content = "M";
        }

        private void CBHID_Click( object sender, RoutedEventArgs e ) {
            // Comparing with true treats an unset (null) check state as unchecked.
            if ( CBHID.IsChecked == true )
                 MT.Foreground = MT.Background;
            else
                 MT.Foreground = bForeColor;
        }
    }
}
