/*
 * Tests the body navigation control from start to end. One test checks that building the control
 * writes the body movie from the assembly's resources into TEMP. The other test seeds the
 * database, simulates part clicks through the movie's FSCommand and reads the counts from the
 * heading labels. It also double-clicks a record item and checks that the item is raised through
 * BodyNaviItemClicked.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using AxShockwaveFlashObjects;
using Xunit;

namespace BodyNaviCtrl.Tests
{
    public class BodyNaviCtrlTests
    {
        /// <summary>
        /// Searches all nested children; [0] throws when no control has that name.
        /// </summary>
        static string TextOf( Control ctrl, string name )
        {
            return ctrl.Controls.Find( name, true )[0].Text;
        }

        [Fact]
        public void ConstructingLoadsTheBodyMovieFromTemp()
        {
            BodyNaviCtrl ctrl = new BodyNaviCtrl();
            AxShockwaveFlash flash = (AxShockwaveFlash)ctrl.Controls.Find( "axShockwaveFlash1", true )[0];

            // The expected path is the TEMP variable plus "\body.swf", with a backslash separator.
            Assert.Equal( Environment.GetEnvironmentVariable( "TEMP" ) + @"\body.swf", flash.Movie );
            byte[] body = (byte[])new ResourceManager( "BodyNaviCtrl.Resource", typeof( BodyNaviCtrl ).Assembly ).GetObject( "body" );
            // The written file must be identical, byte for byte, to the "body" resource.
            Assert.Equal( body, File.ReadAllBytes( flash.Movie ) );
        }

        [Fact]
        public void ClickingBodyPartsListsTheRecordsUnderTheirHeadings()
        {
            PatientRecords.Seed();
            BodyNaviCtrl ctrl = new BodyNaviCtrl();
            BodyNaviItem clicked = null;
            ctrl.BodyNaviItemClicked += bni => clicked = bni;
            ctrl.SetPatientInfo( "TH1", "TL1" );
            AxShockwaveFlash flash = (AxShockwaveFlash)ctrl.Controls.Find( "axShockwaveFlash1", true )[0];

            // TPA holds a 门诊 and a 住院 record, so the visit heading counts 2. TPB adds one exam,
            // one lab test and one operation.
            flash.ClickBodyParts( "TPA,TPB" );
            Assert.Equal( "就诊(2)", TextOf( ctrl, "lblVisit" ) );
            Assert.Equal( "检查(1)", TextOf( ctrl, "lblExam" ) );
            Assert.Equal( "检验(1)", TextOf( ctrl, "lblLabTest" ) );
            Assert.Equal( "手术(1)", TextOf( ctrl, "lblOperation" ) );

            // Clicking twice more must not raise the server's session count, so each search has to
            // release its connection.
            long sessions = PatientRecords.Sessions();
            flash.ClickBodyParts( "TPA" );
            flash.ClickBodyParts( "TPA" );
            Assert.True( PatientRecords.Sessions() <= sessions );
            Assert.Equal( "就诊(2)", TextOf( ctrl, "lblVisit" ) );
            // With TPA alone, the TPB kinds drop to zero. This shows that each click replaces the
            // previous counts instead of adding to them.
            Assert.Equal( "检查(0)", TextOf( ctrl, "lblExam" ) );
            Assert.Equal( "手术(0)", TextOf( ctrl, "lblOperation" ) );

            BodyNaviItemCtrl bnic = (BodyNaviItemCtrl)ctrl.Controls.Find( "tlpVisitResult", true )[0].Controls[1];
            // OnMouseDoubleClick is protected, so reflection raises the double-click that should
            // fire BodyNaviItemClicked.
            typeof( Control ).GetMethod( "OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic )
                .Invoke( bnic, new object[] { new MouseEventArgs( MouseButtons.Left, 2, 0, 0, 0 ) } );
            // The handler must receive the exact item object the label holds, not a copy.
            Assert.Same( bnic.BNI, clicked );
            Assert.Equal( "门诊", clicked.TypeName );

            // The logon comes from the host's settings, not from the control's assembly.
            string assembly = BitConverter.ToString( File.ReadAllBytes( typeof( BodyNaviCtrl ).Assembly.Location ) );
            // Compares hex dumps so that the password's UTF-16 bytes can be searched for anywhere
            // in the assembly file.
            Assert.DoesNotContain( BitConverter.ToString( Encoding.Unicode.GetBytes( PatientRecords.Password ) ), assembly );
        }
    }
}
