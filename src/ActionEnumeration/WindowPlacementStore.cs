using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class WindowPlacementStore
    {
        static WindowPlacementStore _inst;

        const uint WS_SIZEBOX = 0x40000;
        const uint WS_THICKFRAME = 0x40000;

        [DllImport( "user32.dll", EntryPoint = "GetWindowLong", SetLastError = true )]
        static extern uint GetWindowLong( IntPtr hWnd, int nIndex );

        //-------------------------------------------------
        // Save a restore top-level window size and position from config file

        private sealed class Entry
        {
            public string Key;
            public Rectangle Bounds;
        }

        List<Entry> windows = new List<Entry>();

        //-------------------------------------------------
        /// Construction that loads windows rects from config and adds handler for
        /// Config save

        WindowPlacementStore()
        {
            LoadWindowLocations();
            Tordaza.BowTieXP.Config.BeforeSerialize += Config_BeforeSerialize;
        }

        //-------------------------------------------------
        /// Singleton instance

        public static WindowPlacementStore Instance
        {
            get
            {
                if( _inst == null )
                    _inst = new WindowPlacementStore();

                return _inst;
            }
        }

        //-------------------------------------------------
        /// Before config save, save data to config as string

        void Config_BeforeSerialize( object sender, EventArgs e )
        {
            Tordaza.BowTieXP.Config.FragmentWriter w = Tordaza.BowTieXP.Config.CreateFragmentWriter();
            WriteState( w.XmlWriter );
            Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString( 233905 )] = w.ToString();
        }

        //-------------------------------------------------
        /// Load window locations from config

        void LoadWindowLocations()
        {
            string mtext = Tordaza.BowTieXP.Config.Inst.GetValue( StringTable.GetResourceString( 233905 ) );
            if( mtext != "" )
            {
                System.Xml.XmlReader reader = Tordaza.BowTieXP.Config.CreateFragmentReader( mtext );
                ReadState( reader );
            }
        }

        //-------------------------------------------------
        /// Find the stored data for a window name

        Entry GetWindowData( string name )
        {
            foreach( Entry data in windows )
            {
                if( data.Key == name )
                    return data;
            }
            return null;
        }

        //-------------------------------------------------
        /// Make sure not off screen, else center

        public bool RestoreWindowPosition( System.Windows.Forms.Form f, string name )
        {
            Entry data = GetWindowData( name );

            if( data != null )
            {
                if( data.Bounds.Size != Size.Empty )
                {
                    Size size = data.Bounds.Size;
                    Size s = Tordaza.Windows.Forms.DpiTools.From96Dpi( f, size );
                    if( ( s.Width > f.MinimumSize.Width ) && ( s.Height > f.MinimumSize.Height ) )
                        f.Size = s;
                }

                int x = data.Bounds.Location.X;
                int y = data.Bounds.Location.Y;

                bool bValid = false;
                Size borderSize = Tordaza.Windows.Forms.DpiTools.From96Dpi( f, new Size( 32, 32 ) );

                foreach( Screen s in Screen.AllScreens )
                {
                    Rectangle rect = s.Bounds;
                    rect.Width -= borderSize.Width;     // allow for scroll bar (and other extras)
                    rect.Height -= borderSize.Height;   // allow for titlebar
                    if( rect.Contains( x + 8, y + 8 ) )
                        bValid = true;
                }

                if( bValid )
                {
                    f.StartPosition = FormStartPosition.Manual;
                    f.Location = new Point( x, y );
                }
                else
                {
                    Screen ps = Screen.PrimaryScreen;
                    x = Math.Max( ps.Bounds.X, ps.Bounds.X + ( ps.Bounds.Width - f.Size.Width ) / 2 );
                    y = Math.Max( ps.Bounds.Y, ps.Bounds.Y + ( ps.Bounds.Height - f.Size.Height ) / 2 );

                    if( x < 0 )
                        x = 0;
                    if( y < 0 )
                        y = 0;

                    f.StartPosition = FormStartPosition.Manual;
                    f.Location = new Point( x, y );
                }
                return true;
            }
            return false;
        }

        //-------------------------------------------------
        /// Determines if a form has a user-sizable border (i.e. WS_SIZEBOX)

        bool IsResizable( System.Windows.Forms.Form f )
        {
            uint value = GetWindowLong( f.Handle, -16 );       // GWL_STYLE

            return ( value & WS_SIZEBOX ) != 0;
        }

        //-------------------------------------------------
        /// Save window sizer and location to config DB. May be restored at 
        /// later time

        public void SaveWindowPosition( System.Windows.Forms.Form f, string name )
        {
            Entry data = GetWindowData( name );

            Rectangle bounds = ( f.WindowState == FormWindowState.Normal ) ? f.Bounds : f.RestoreBounds;
            bool bHasSbox = ( bounds.Size == f.MinimumSize ) || !IsResizable( f );
            Size sz = bounds.Size;
            Size Size96Dpi = Tordaza.Windows.Forms.DpiTools.To96Dpi( f, sz );
            if( bHasSbox )
                Size96Dpi = Size.Empty;

            if( data != null )
            {
                data.Bounds = new Rectangle( bounds.Location, Size96Dpi );
            }
            else
            {
                Entry newData = new Entry();
                newData.Key = name;
                newData.Bounds = new Rectangle( bounds.Location, Size96Dpi );
                windows.Add( newData );
            }
        }

        //-------------------------------------------------
        /// Save to XmlWriter

        internal void WriteState( System.Xml.XmlWriter w )
        {
            w.WriteStartElement( StringTable.GetResourceString( 233905 ) );
            w.WriteAttributeString( StringTable.GetResourceString( 148295 ), System.Xml.XmlConvert.ToString( windows.Count ) );


            foreach( Entry data in windows )
            {
                w.WriteStartElement( StringTable.GetResourceString( 233926 ) );
                w.WriteElementString( StringTable.GetResourceString( 233949 ), data.Key );
                w.WriteElementString( StringTable.GetResourceString( 233966 ), System.Xml.XmlConvert.ToString( data.Bounds.Location.X ) );
                w.WriteElementString( StringTable.GetResourceString( 233997 ), System.Xml.XmlConvert.ToString( data.Bounds.Location.Y ) );
                w.WriteElementString( StringTable.GetResourceString( 234028 ), System.Xml.XmlConvert.ToString( data.Bounds.Width ) );
                w.WriteElementString( StringTable.GetResourceString( 234051 ), System.Xml.XmlConvert.ToString( data.Bounds.Height ) );
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        //-------------------------------------------------
        /// Load from XmlReader

        internal void ReadState( System.Xml.XmlReader r )
        {
            windows.Clear();

            MoveToStart( r );
            if( r.Name == StringTable.GetResourceString( 233905 ) )
            {
                int count = System.Xml.XmlConvert.ToInt32( r.GetAttribute( StringTable.GetResourceString( 148295 ) ) );
                r.MoveToElement();
                r.ReadStartElement();

                for( int i = 0; i < count; i++ )
                {
                    Entry data = new Entry();

                    r.ReadStartElement( StringTable.GetResourceString( 233926 ) );
                    data.Key = r.ReadElementString( StringTable.GetResourceString( 233949 ) );
                    int x = System.Xml.XmlConvert.ToInt32( r.ReadElementString( StringTable.GetResourceString( 233966 ) ) );
                    int y = System.Xml.XmlConvert.ToInt32( r.ReadElementString( StringTable.GetResourceString( 233997 ) ) );
                    int w = System.Xml.XmlConvert.ToInt32( r.ReadElementString( StringTable.GetResourceString( 234028 ) ) );
                    int h = System.Xml.XmlConvert.ToInt32( r.ReadElementString( StringTable.GetResourceString( 234051 ) ) );
                    data.Bounds = new Rectangle( x, y, w, h );
                    r.ReadEndElement();

                    windows.Add( data );
                }
                if( count > 0 )
                    r.ReadEndElement();
            }
        }

        //-------------------------------------------------
        /// Advance to the start element of the result node -- skip leading 'noise'

        void MoveToStart( System.Xml.XmlReader r )
        {
            while( r.NodeType != System.Xml.XmlNodeType.Element && r.NodeType != System.Xml.XmlNodeType.None && r.NodeType != System.Xml.XmlNodeType.EndElement )
            {
                r.Read();
            }
        }

    }
}
