// Stand-in for the Shockwave Flash ActiveX control (AxShockwaveFlashObjects), a renderer that
// these machines lack. It is a plain Control that shows nothing: it keeps the Movie path and the
// OcxState it is given, and ClickBodyParts raises FSCommand as the body movie does when a body
// part is clicked.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_FSCommandEventHandler( object sender, _IShockwaveFlashEvents_FSCommandEvent e );

    public class _IShockwaveFlashEvents_FSCommandEvent
    {
        public string command;
        public string args;

        public _IShockwaveFlashEvents_FSCommandEvent( string command, string args )
        {
            this.command = command;
            this.args = args;
        }
    }

    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        public event _IShockwaveFlashEvents_FSCommandEventHandler FSCommand;

        /// <summary>
        /// Path of the loaded movie.
        /// </summary>
        public string Movie { get; set; }

        /// <summary>
        /// ActiveX state from the designer; may be null.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Raises FSCommand as the body movie does on a click: args are the part codes separated by ','.
        /// </summary>
        public void ClickBodyParts( string partCodes )
        {
            if ( FSCommand != null )
            {
                FSCommand( this, new _IShockwaveFlashEvents_FSCommandEvent( "BodyPart", partCodes ) );
            }
        }
    }
}
