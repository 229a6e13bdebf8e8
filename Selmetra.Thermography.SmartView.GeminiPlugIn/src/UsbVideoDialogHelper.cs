/*
 * Turns dialog button clicks and picture-box mouse events into key and mouse events posted to the
 * camera engine. Mouse positions are mapped from the picture box into 640x480 camera coordinates,
 * allowing for the letterbox or pillarbox band around a 4:3 image, and points outside the image
 * are dropped. Mouse events are forwarded only while SmartViewControlMode is on, and every send is
 * skipped while Engine is null.
 */
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class UsbVideoDialogHelper
    {
        private Form _parentWindow;
        private IContainer components;

        /// <summary>
        /// Leaves Engine null, so every send is a no-op until Engine is assigned.
        /// </summary>
        public UsbVideoDialogHelper()
        {
        }


        public UsbVideoDialogHelper(GeminiCamera engine, Form parentWindow)
        {
            Engine = engine;
            _parentWindow = parentWindow;
        }

        /// <summary>
        /// Disposes the component container only when disposing is true, and clears it so a second
        /// call does nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                components = null;
            }
        }

        public GeminiCamera Engine { get; set; }

        /// <summary>
        /// Every button handler routes through here; autorepeat defaults to false and none of the
        /// handlers below pass it.
        /// </summary>
        public void SendButtonMessage(GeminiCamera.GUIAction action, GeminiCamera.Qt_Keymapping key, bool autorepeat = false)
        {
            if (Engine != null)
            {
                Engine.PostGUIEvent_Key(action, key, autorepeat);
            }
        }

        public void button_F1_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F1);
        }
        public void button_F2_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F2);
        }
        public void button_F3_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F3);
        }
        public void button_Trigger_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_T);
        }

        public void buttonUpArrow_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_Up);
        }
        public void buttonLeftArrow_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_Left);
        }
        public void buttonRightArrow_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_Right);
        }
        public void buttonDownArrow_Click(object sender, System.EventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_Down);
        }

        /// <summary>
        /// Converts a mouse position over the PictureBox sender into camera pixels, returning X and
        /// Y of -1 when the point lies outside the drawn image; button, clicks and delta are copied
        /// unchanged. The sender must be a PictureBox, otherwise the 'as' casts give null and
        /// reading Size throws.
        /// </summary>
        public MouseEventArgs mouseToCameraCoordinates(object sender, MouseEventArgs mouseEventArgs)
        {
            // User interface size
            Size uiSize = default(Size);
            uiSize.Width = (sender as PictureBox).Size.Width;
            uiSize.Height = (sender as PictureBox).Size.Height;

            double uiAspectRatio = (double)uiSize.Width / uiSize.Height;

            // UI letterbox size
            Size uiLetterbox = default(Size);
            System.Drawing.Point uiLetterboxTopLeft = default(System.Drawing.Point);
            // Example: an 800x400 pane has ratio 2.0, so the image is 533 wide (400*640/480
            // truncated) and starts at X 133; a 640x600 pane has ratio about 1.07, so the image is
            // 480 high and starts at Y 60.
            if (uiAspectRatio > 1.33)
            {
                // pane is wider than the camera feed, so pillar boxing indicated... defined in terms of height
                uiLetterbox.Width = (int)(uiSize.Height * 640.0 / 480.0);  // Calculate width base on camera provided aspect ratio 
                uiLetterbox.Width = Math.Max(uiLetterbox.Width, 0);
                uiLetterbox.Width = Math.Min(uiLetterbox.Width, uiSize.Width);
                uiLetterbox.Height = uiSize.Height;
                uiLetterboxTopLeft.X = (int)((uiSize.Width - uiLetterbox.Width) / 2.0);
                uiLetterboxTopLeft.X = Math.Max(uiLetterboxTopLeft.X, 0);
                uiLetterboxTopLeft.X = Math.Min(uiLetterboxTopLeft.X, uiSize.Width);
                uiLetterboxTopLeft.Y = 0;
            }
            else
            {
                // pane is taller than the camera feed, so letterboxing indicated... defined in terms of width
                uiLetterbox.Width = uiSize.Width;
                uiLetterbox.Height = (int)((uiSize.Width) * (480.0 / 640.0));
                uiLetterbox.Height = Math.Max(uiLetterbox.Height, 0);
                uiLetterbox.Height = Math.Min(uiLetterbox.Height, uiSize.Height);
                uiLetterboxTopLeft.X = 0;
                uiLetterboxTopLeft.Y = (int)((uiSize.Height - uiLetterbox.Height) / 2.0);
                uiLetterboxTopLeft.Y = Math.Max(uiLetterboxTopLeft.Y, 0);
                uiLetterboxTopLeft.Y = Math.Min(uiLetterboxTopLeft.Y, uiSize.Height);
            }

            // Convert UI coordinates to camera coordinates (0,0) is top left
            Point cameraCoordinates = default(Point);
            // Edges are inclusive, so a point exactly on the right or bottom edge maps to 640 or
            // 480 before the clamps bring it back to 639 or 479.
            if (
                    (mouseEventArgs.X < uiLetterboxTopLeft.X) ||
                    (mouseEventArgs.X > uiLetterboxTopLeft.X + uiLetterbox.Width) ||
                    (mouseEventArgs.Y < uiLetterboxTopLeft.Y) ||
                    (mouseEventArgs.Y > uiLetterboxTopLeft.Y + uiLetterbox.Height)
                )
            {
                // cursor is outside of the drawing area
                cameraCoordinates.X = -1;
                cameraCoordinates.Y = -1;
            }
            else
            {
                // cursor is within the drawing area, so convert to camera coordinates
                Point relativeLocationInDrawingArea = default(Point);
                // Example: in the 800x400 pane above, a click at (400, 200) becomes (267, 200)
                // inside the image, then 267/533*640 truncates to 320 and 200/400*480 gives 240.
                relativeLocationInDrawingArea.X = mouseEventArgs.X - uiLetterboxTopLeft.X;
                relativeLocationInDrawingArea.X = Math.Max(relativeLocationInDrawingArea.X, 0);
                relativeLocationInDrawingArea.Y = mouseEventArgs.Y - uiLetterboxTopLeft.Y;
                relativeLocationInDrawingArea.Y = Math.Max(relativeLocationInDrawingArea.Y, 0);
                cameraCoordinates.X = (int)(((double)relativeLocationInDrawingArea.X / uiLetterbox.Width) * 640.0);
                cameraCoordinates.X = Math.Max(cameraCoordinates.X, 0);
                cameraCoordinates.X = Math.Min(cameraCoordinates.X, 639);
                cameraCoordinates.Y = (int)(((double)relativeLocationInDrawingArea.Y / uiLetterbox.Height) * 480.0);
                cameraCoordinates.Y = Math.Max(cameraCoordinates.Y, 0);
                cameraCoordinates.Y = Math.Min(cameraCoordinates.Y, 479);
            }

            // Create the converted mouse event args.
            MouseEventArgs cameraMouseEventArgs = new MouseEventArgs(
                    mouseEventArgs.Button,
                    mouseEventArgs.Clicks,
                    cameraCoordinates.X,
                    cameraCoordinates.Y,
                    mouseEventArgs.Delta
                    );

            return cameraMouseEventArgs;
        }


        /// <summary>
        /// Gates all mouse forwarding; the button handlers ignore it.
        /// </summary>
        private bool smartViewControlMode = false;
        public bool SmartViewControlMode
        {
            get { return smartViewControlMode; }
            set { smartViewControlMode = value; }
        }

        /// <summary>
        /// A press is sent only for points inside the image, as are releases and moves below, so a
        /// button released outside the image sends no release.
        /// </summary>
        public void pictureBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (smartViewControlMode)
            {
                MouseEventArgs cameraMouseEventArgs = mouseToCameraCoordinates(sender, e);

                if ((cameraMouseEventArgs.X != -1) && (cameraMouseEventArgs.Y != -1))
                {
                    SendMouseEvent(GeminiCamera.GUIAction.press, cameraMouseEventArgs);
                }
            }
        }
        public void pictureBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (SmartViewControlMode)
            {
                MouseEventArgs cameraMouseEventArgs = mouseToCameraCoordinates(sender, e);

                if ((cameraMouseEventArgs.X != -1) && (cameraMouseEventArgs.Y != -1))
                {
                    SendMouseEvent(GeminiCamera.GUIAction.release, cameraMouseEventArgs);
                }
            }
        }

        /// <summary>
        /// Moves are forwarded only while the left button is held, as drags; hovering sends
        /// nothing.
        /// </summary>
        public void pictureBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (SmartViewControlMode && ((e.Button & System.Windows.Forms.MouseButtons.Left) != 0))
            {
                MouseEventArgs cameraMouseEventArgs = mouseToCameraCoordinates(sender, e);

                if ((cameraMouseEventArgs.X != -1) && (cameraMouseEventArgs.Y != -1))
                {
                    SendMouseEvent(GeminiCamera.GUIAction.move, cameraMouseEventArgs);
                }

            }
        }

        /// <summary>
        /// Shared by the three picture-box handlers; by this point the event carries camera
        /// coordinates.
        /// </summary>
        public void SendMouseEvent(GeminiCamera.GUIAction action, System.Windows.Forms.MouseEventArgs e)
        {
            if (Engine != null)
            {
                Engine.PostGUIEvent_Mouse(action, e);
            }
        }

        /// <summary>
        /// The laser key is pressed on mouse down and released on mouse up, so it stays held for as
        /// long as the button is.
        /// </summary>
        public void button_Laser_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_L);
        }
        public void button_Laser_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SendButtonMessage(GeminiCamera.GUIAction.release, GeminiCamera.Qt_Keymapping.Qt_Key_L);
        }

        /// <summary>
        /// Asks the engine to reset its GUI before sending an F2 press; with no engine neither call
        /// is made.
        /// </summary>
        public void button_TopMenu_Click(object sender, System.EventArgs e)
        {
            if (Engine != null)
            {
                Engine.PostGUIEvent_ResetGUI();
            }
            SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F2);
        }
    }
}
