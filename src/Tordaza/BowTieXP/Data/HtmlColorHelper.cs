/*
 * Converts between System.Drawing colors and six-digit "#rrggbb" strings, ignoring alpha.
 * HtmlStringToColor applies the same shape test as LooksLikeHtmlColor, then checks every digit
 * with IsHex before parsing, and returns Color.Empty for anything else.
 */
using System;
using System.Drawing;
using System.Xml.Schema;
using System.Collections.Concurrent;
using System.Globalization;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Data {
    public class HtmlColorHelper {


        public HtmlColorHelper() {
        }

        static public string ColorToHtmlColor( Color value ) {
            // Alpha is dropped and each channel becomes two lowercase digits, e.g. R=255, G=0,
            // B=16 gives "#ff0010".
            return string.Format("#{0:x2}{1:x2}{2:x2}", value.R, value.G, value.B );
        }

        static public bool LooksLikeHtmlColor( string s ) {
            return s != null && s.StartsWith("#") && s.Length == 7;
        }

        static public Color HtmlStringToColor( string colorString ) {
            Color color = Color.Empty;

            if( colorString != null && colorString.StartsWith("#") && colorString.Length == 7 ) {
                // Verify that the source hex characters are actually hex
                string rs = colorString.Substring( 1, 2 ) , gs = colorString.Substring( 3, 2 ) , bs = colorString.Substring( 5, 2 );
                // Checking each digit first means a malformed string yields Color.Empty instead of
                // an exception from Int32.Parse.
                if( IsHex(rs[0]) && IsHex(rs[1]) && IsHex(gs[0]) && IsHex(gs[1]) && IsHex(bs[0]) && IsHex(bs[1]) ) {

                    int r = Int32.Parse( rs, NumberStyles.HexNumber );
                    int g = Int32.Parse( gs, NumberStyles.HexNumber );
                    int b = Int32.Parse( bs, NumberStyles.HexNumber );

                    // The three-argument overload makes the color fully opaque.
                    color = Color.FromArgb( r, g, b );
                }
            }

            return color;
        }

        static private bool IsHex( char c ) {
            if( c >= '0' && c <= '9' || c >= 'a' && c <= 'f' || c >= 'A' && c <= 'F' )
                return true;
            return false;
        }
    }
}
