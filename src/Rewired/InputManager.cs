/*
 * Supplies Rewired's input manager with platform-specific behavior: platform detection reports a
 * non-editor PC, the recompile check does nothing, and external tools come from a new
 * ExternalTools instance. A helper matches a regex pattern case-insensitively against the device
 * name or the device model.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

using Rewired;
using Rewired.Platforms;
using Rewired.Utils.Interfaces;
using Rewired.Utils;

namespace Rewired {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class InputManager : InputManager_Base {

        #region Platform Detection

        /// <summary>
        /// Detects the current platform.
        /// </summary>
        protected override void DetectPlatform() {
            // The editor and webplayer fields are reset before the platform is set.
            editorPlatform = EditorPlatform.None;
            platform = Platform.Unknown;
            webplayerPlatform = WebplayerPlatform.None;

            isEditor = false;

            var deviceName = SystemInfo.deviceName ?? String.Empty;
            var deviceModel = SystemInfo.deviceModel ?? String.Empty;

            // The result is PC whatever the device name or model.
            platform = Platform.PC;
        }

        #endregion

        protected override void CheckRecompile() {
            return;
        }

        protected override IExternalTools GetExternalTools() {
            return new Rewired.Utils.ExternalTools();
        }

        /// <summary>
        /// True when the pattern matches either string, ignoring case; both arguments must be
        /// non-null for Regex.IsMatch.
        /// </summary>
        private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel) {
            return Regex.IsMatch(deviceName, searchPattern, RegexOptions.IgnoreCase) ||
                Regex.IsMatch(deviceModel, searchPattern, RegexOptions.IgnoreCase);
        }
    }
}
