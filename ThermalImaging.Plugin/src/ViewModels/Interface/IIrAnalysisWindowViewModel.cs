/*
 * Contract for the view model of a window that plays and analyses an IR movie. It exposes the
 * movie and image, playback state, frame index, position, speed, volume and full-screen flags for
 * binding.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using System;

namespace ThermalImaging.Plugin.ViewModels.Interface
{
    public interface IIrAnalysisWindowViewModel
    {
        IRMovie IrMovieDisplay { get; }
        IsiImage Image { get; }
        bool IsVideoPlaying { get; set; }
        /// <summary>
        /// Uses the moviePlayState enum, alongside the separate IsVideoPlaying flag.
        /// </summary>
        moviePlayState CurrentPlayState { get; set; }
        int CurrentFrameIndex { get; set; }
        TimeSpan Position { get; set; }
        string CurrentSpeed { get; set; }
        double CurrentVolume { get; set; }
        double PlayerControlWidth { get; set; }
        bool ShouldVideoPlayinFullScreen { get; }
        bool IsFullScreenVideoOpen{ get; set; }
        void ChangeMovieDetailsToInvokeEvent();
    }
}
