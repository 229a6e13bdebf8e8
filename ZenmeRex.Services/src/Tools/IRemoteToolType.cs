using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using System.Drawing;
using System.Windows.Forms;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// Streaming and remote-control contract for tools that can send live frames and take key
    /// presses.
    /// </summary>
    public interface IRemoteToolType : IToolType
    {
        /// <summary>
        /// Frames per sec
        /// </summary>
        string FPS { get; set; }
        /// <summary>
        /// Checks the remote version of Trix 
        /// True is it does and False otherwise
        /// </summary>
        bool CanRemoteControl { get; } 
        /// <summary>
        /// Property for Remote Status Message
        /// to Use by RemoteC and AR
        /// </summary>
        bool ShouldShowGraphics { get; set; }
        /// <summary>
        /// Starts receiving frames; pair each call with StopListeneing so the listener does not
        /// stay active.
        /// </summary>
        void ListenForFrames();
        /// <summary>
        /// Stops the listener that ListenForFrames started.
        /// </summary>
        void StopListeneing();
        /// <summary>
        /// Returns an optimized copy of the bitmap for the selected device tool
        /// </summary>
        /// <returns>Bitmap image optimized</returns>
        Bitmap GetReDrwanBitmap();
        /// <summary>
        /// Starts playing reading from stream
        /// </summary>
        /// <returns>success of opperation [True|False]</returns>
        bool Play();
        /// <summary>
        /// Stops playing reading from stream
        /// </summary>
        /// <returns>success of opperation [True|False]</returns>
        bool Pause();
        /// <summary>
        /// Saves the current image beeing played from stream
        /// </summary>
        /// <param name="file">file location</param>
        /// <returns>True if success; false otherwise</returns>
        bool Save(string file);
        /// <summary>
        /// Launches the remote streaming with the correct constraints
        /// for the different tool types
        /// </summary>
        /// <param name="tool"></param>
        void LaunchRemoteStreaming(ITool tool);
        /// <summary>
        /// Sets the key press to home
        /// </summary>
        void SetToHome();
        /// <summary>
        /// Sets the key press to F1
        /// </summary>
        void SetToF1();
        /// <summary>
        /// Sets the key press to F2
        /// </summary>
        void SetToF2();
        /// <summary>
        /// Sets the key press to F3
        /// </summary>
        void SetToF3();
        /// <summary>
        /// Sets the key press to right arrow
        /// </summary>
        void SetToRightArrow();
        /// <summary>
        /// Sets the key press to left arrow
        /// </summary>
        void SetToLeftArrow();
        /// <summary>
        /// Sets the key press to top arrow
        /// </summary>
        void SetToTopArrow();
        /// <summary>
        /// Sets the key press to down arrow
        /// </summary>
        void SetToDownArrow();
        /// <summary>
        /// Sets the key press to trigger
        /// </summary>
        void SetTrigger();
        /// <summary>
        /// Sets the key press to laser press
        /// </summary>
        void SetLaserPress();
        /// <summary>
        /// Sets the key press to laser release
        /// </summary>
        void SetLaserRelease();
        /// <summary>
        /// Sends the mouse movement for the given client
        /// </summary>
        /// <param name="eventArgs">current mouse locations</param>
        void SendMouseMoveEvents(MouseEventArgs eventArgs);
        /// <summary>
        /// Sends mouse down for the key stroe
        /// </summary>
        /// <param name="eventArgs">mouse down locations</param>
        void SendMouseDownEvents(MouseEventArgs eventArgs);
        /// <summary>
        /// Sends mouse up for the key stroe
        /// </summary>
        /// <param name="eventArgs">mouse up locations</param>
        void SendMouseUpEvents(MouseEventArgs eventArgs);
        /// <summary>
        /// Key press needed for the toggling the torch
        /// </summary>
        void SetToTorch();
        /// <summary>
        /// Key press needed for the triggering connectivity
        /// </summary>
        void SetToZenmeRex();
        /// <summary>
        /// Key press needed for the triggering memeory
        /// </summary>
        void SetToMemory();
        /// <summary>
        /// Key press needed for triggering zoom
        /// </summary>
        void SetToZoom();
        /// <summary>
        /// Toggle ir/fusion
        /// </summary>
        void SetToIrFusion();
        /// <summary>
        /// Toggle auto/manual mode
        /// </summary>
        void SetToAutoManual();
        /// <summary>
        /// Set Re-scale -> Manual -> Auto
        /// </summary>
        void SetToReScale();
        /// <summary>
        /// Sends the remote control key before starting the streaming
        /// </summary>
        /// <param name="isRemoteControl"></param>
        void SetToRemoteControl(bool isRemoteControl);
        /// <summary>
        /// Send Power Button to Camera
        /// </summary>
        void SetToPower();
    }
}
