/*
 * Builds a window that hosts the body navigation control for one patient and prints each record
 * the user opens to the console. Once the window has been shown, it simulates a click on the body
 * parts given as the third argument. The program needs at least three arguments, because args[0]
 * to args[2] are read without any checks.
 */
using System;
using System.Windows.Forms;
using AxShockwaveFlashObjects;

namespace BodyNaviCtrl.Example
{
    static class Program
    {
        /// <summary>
        /// 示例：参数为 医院代码、本地病人ID、部位代码（以","分隔）
        /// </summary>
        [STAThread]
        static void Main( string[] args )
        {
            BodyNaviCtrl ctrl = new BodyNaviCtrl();
            Form form = new Form();
            form.Text = "BodyNaviCtrl";
            // The client area is sized from the control before Dock is set to Fill, so the window
            // opens at the control's own size.
            form.ClientSize = ctrl.Size;
            ctrl.Dock = DockStyle.Fill;
            form.Controls.Add( ctrl );

            ctrl.SetPatientInfo( args[0], args[1] );
            // Writes one tab-separated line for each opened record: the type name, then the topics
            // and then the indexes, each joined by spaces.
            ctrl.BodyNaviItemClicked += bni => Console.WriteLine( "{0}\t{1}\t{2}",
                bni.TypeName, string.Join( " ", bni.TopicList ), string.Join( " ", bni.IndexList ) );

            // 显示后模拟点击人体部位
            form.Shown += delegate
            {
                ( (AxShockwaveFlash)ctrl.Controls.Find( "axShockwaveFlash1", true )[0] ).ClickBodyParts( args[2] );
            };
            Application.Run( form );
        }
    }
}
