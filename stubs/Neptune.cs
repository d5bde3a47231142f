// Stand-in for PAX's Neptune device access layer (the terminal's hardware): the interfaces that the plug-in
// uses, and StandInTerminal, a terminal with a WIFI and a MOBILE channel and a scanner that reads its codes
// from a TextReader.
using System;
using System.Collections.Generic;
using System.IO;
using Com.Pax.Dal.Entity;
using Com.Pax.Dal.Exceptions;

namespace Com.Pax.Dal.Entity
{
    public enum EChannelType { WIFI, MOBILE, LAN }

    public enum EScannerType { REAR }
}

namespace Com.Pax.Dal.Exceptions
{
    public class ChannelException : Exception
    {
        public ChannelException(string message) : base(message)
        {
        }
    }
}

namespace Com.Pax.Dal
{
    /// <summary>
    /// The terminal's device access layer.
    /// </summary>
    public interface IDAL
    {
        IDalCommManager CommManager { get; }
        IScanner GetScanner(EScannerType type);
    }

    public interface IDalCommManager
    {
        void EnableChannelExclusive(EChannelType channelType, int timeout);
        bool EnableMultiPath();
        IChannel GetChannel(EChannelType channelType);
    }

    public interface IChannel
    {
        bool IsEnabled { get; }
        void Enable();
        void Disable();
    }

    public interface IScanner
    {
        void Open();
        void Start(IScannerScanListener listener);
        void Close();
    }

    public interface IScannerScanListener
    {
        void OnCancel();
        void OnFinish();
        void onScannerRead(string p0);
    }

    /// <summary>
    /// A stand-in terminal: a WIFI and a MOBILE channel, both disabled at start, no LAN, and a scanner
    /// whose codes are the non-empty lines of the reader it is given.
    /// </summary>
    public class StandInTerminal : IDAL
    {
        private readonly TextReader codes;

        public StandInTerminal(TextReader codes)
        {
            this.codes = codes;
        }

        public IDalCommManager CommManager { get; } = new StandInCommManager();

        public IScanner GetScanner(EScannerType type)
        {
            return new StandInScanner(codes);
        }

        private class StandInChannel : IChannel
        {
            public bool IsEnabled { get; private set; }

            public void Enable()
            {
                IsEnabled = true;
            }

            public void Disable()
            {
                IsEnabled = false;
            }
        }

        private class StandInCommManager : IDalCommManager
        {
            private readonly Dictionary<EChannelType, IChannel> channels = new Dictionary<EChannelType, IChannel>
            {
                { EChannelType.WIFI, new StandInChannel() },
                { EChannelType.MOBILE, new StandInChannel() }
            };

            /// <summary>
            /// Enables the channel and disables the others.
            /// </summary>
            public void EnableChannelExclusive(EChannelType channelType, int timeout)
            {
                if (!channels.ContainsKey(channelType))
                {
                    throw new ChannelException($"No {channelType} channel on this terminal");
                }
                foreach (KeyValuePair<EChannelType, IChannel> channel in channels)
                {
                    if (channel.Key == channelType)
                    {
                        channel.Value.Enable();
                    }
                    else
                    {
                        channel.Value.Disable();
                    }
                }
            }

            public bool EnableMultiPath()
            {
                return true;
            }

            public IChannel GetChannel(EChannelType channelType)
            {
                return channels.GetValueOrDefault(channelType);
            }
        }

        private class StandInScanner : IScanner
        {
            private readonly TextReader codes;

            public StandInScanner(TextReader codes)
            {
                this.codes = codes;
            }

            public void Open()
            {
            }

            /// <summary>
            /// Hands each code to the listener, then finishes, or cancels when no code came.
            /// </summary>
            public void Start(IScannerScanListener listener)
            {
                bool read = false;
                string line;
                while ((line = codes.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        read = true;
                        listener.onScannerRead(line);
                    }
                }
                if (read)
                {
                    listener.OnFinish();
                }
                else
                {
                    listener.OnCancel();
                }
            }

            public void Close()
            {
            }
        }
    }
}
