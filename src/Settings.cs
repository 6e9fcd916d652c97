/*
 * Stores settings as strings under one key in HKEY_CURRENT_USER, with every property going through
 * the generic Get and Set. These convert with the type's TypeDescriptor converter in the invariant
 * culture. Each access opens the key and closes it again, so nothing is cached and every read
 * reflects the registry. Defaults are computed at read time, so DateTime.Now and the Documents
 * paths change from call to call until a value is stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Microsoft.Win32;

namespace VideoCapture
{
    /// <summary>
    /// The user's settings, kept in the user's registry key. Each setter stores its value at once
    /// and each getter reads it back, so the next start restores what was set; a value not yet
    /// stored reads as its default.
    /// </summary>
    public static class Settings
    {
        private const string KeyName = @"Software\VideoCapture";

        /// <summary>
        /// Returns the default when the value is absent or is not a string, because the as cast
        /// yields null for other registry kinds. Otherwise the converter parses the text; for
        /// example, "15" read for an int gives 15. Text the converter cannot parse makes it throw.
        /// </summary>
        private static T Get<T>(string name, T defaultValue)
        {
            // CreateSubKey creates the key on first use, so even the first read on a fresh profile
            // leaves an empty key behind.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                string value = key.GetValue(name) as string;

                return value == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
        }

        private static void Set<T>(string name, T value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                // The value is written as invariant-culture text, the only kind Get reads back, so
                // the user's culture settings never change how numbers or dates parse.
                key.SetValue(name, TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value));
            }
        }

        /// <summary>
        /// Combines the user's Documents folder with a file name to give the default paths for the
        /// capture and image files.
        /// </summary>
        private static string InDocuments(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
        }

        public static Size Size
        {
            get { return Get("Size", new Size(476, 432)); }
            set { Set("Size", value); }
        }

        public static Point Location
        {
            get { return Get("Location", new Point(100, 100)); }
            set { Set("Location", value); }
        }

        public static bool AlwaysOnTop
        {
            get { return Get("AlwaysOnTop", false); }
            set { Set("AlwaysOnTop", value); }
        }

        public static bool UseCaptureStartTime
        {
            get { return Get("UseCaptureStartTime", false); }
            set { Set("UseCaptureStartTime", value); }
        }

        public static DateTime CaptureStartTime
        {
            // The default is the time of each read, so an unset start time follows the clock.
            get { return Get("CaptureStartTime", DateTime.Now); }
            set { Set("CaptureStartTime", value); }
        }

        public static bool Preview
        {
            get { return Get("Preview", false); }
            set { Set("Preview", value); }
        }

        public static bool Overlay
        {
            get { return Get("Overlay", false); }
            set { Set("Overlay", value); }
        }

        public static bool Stretch
        {
            get { return Get("Stretch", false); }
            set { Set("Stretch", value); }
        }

        public static bool CaptureAudio
        {
            get { return Get("CaptureAudio", false); }
            set { Set("CaptureAudio", value); }
        }

        public static string CaptureFilePath
        {
            get { return Get("CaptureFilePath", InDocuments("Capture.avi")); }
            set { Set("CaptureFilePath", value); }
        }

        public static string DIBFilePath
        {
            get { return Get("DIBFilePath", InDocuments("Capture.bmp")); }
            set { Set("DIBFilePath", value); }
        }

        /// <summary>
        /// In millions of bytes.
        /// </summary>
        public static int CaptureFileSize
        {
            get { return Get("CaptureFileSize", 10); }
            set { Set("CaptureFileSize", value); }
        }

        public static VideoCaptureDevice.BitsPerSample BitsPerSample
        {
            // EnumConverter stores enums by member name, so renaming a member makes older stored
            // text fail to parse.
            get { return Get("BitsPerSample", VideoCaptureDevice.BitsPerSample.Samples8Bits); }
            set { Set("BitsPerSample", value); }
        }

        public static VideoCaptureDevice.WaveChannels WaveChannels
        {
            get { return Get("WaveChannels", VideoCaptureDevice.WaveChannels.Mono); }
            set { Set("WaveChannels", value); }
        }

        public static int SamplesPerSecond
        {
            // 11025 is one of the three rates the audio dialog lists, so the default shows as
            // selected there.
            get { return Get("SamplesPerSecond", 11025); }
            set { Set("SamplesPerSecond", value); }
        }

        public static bool UseCaptureTimeLimit
        {
            get { return Get("UseCaptureTimeLimit", false); }
            set { Set("UseCaptureTimeLimit", value); }
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public static int CaptureTimeLimit
        {
            get { return Get("CaptureTimeLimit", 10); }
            set { Set("CaptureTimeLimit", value); }
        }

        public static int PreviewFrameRate
        {
            // The frame-rate dialogs accept 1 to 1000, so both the default of 15 and any stored
            // rate must lie in that range.
            get { return Get("PreviewFrameRate", 15); }
            set { Set("PreviewFrameRate", value); }
        }

        public static int CaptureFrameRate
        {
            get { return Get("CaptureFrameRate", 15); }
            set { Set("CaptureFrameRate", value); }
        }
    }
}
