/*
 * Turns a device communication channel on and off and reports its state through the device layer's
 * comm manager. The timeout overload of EnableChannel enables a channel exclusively and then tries
 * multipath. The other overload fetches the channel, caches it in the channel field and enables it
 * if it is off. DisableChannel and GetNetworkStatus act on that cached channel, and
 * GetNetworkStatus fetches one when none is cached. Caught failures are logged and rethrown as
 * EAException with a Timeout or GeneralError code.
 */
using System;
using Com.Pax.Dal;
using Com.Pax.Dal.Entity;
using Com.Pax.Dal.Exceptions;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.SytaRen.Droid.Neptune
{
  public class Communication
  {
    public enum NetworkStatus
    {
      OPEN,
      CLOSED,
      ERROR
    }

    IDalCommManager commManager;
    IChannel channel;

    public Communication(IDAL dal)
    {
      this.commManager = dal.CommManager;
    }

    public void EnableChannel(EChannelType channelType, int timeout)
    {
      Logger.Log(LoggingLevel.Debug, $"Comm.EnableChannel");
      try
      {
        this.commManager.EnableChannelExclusive(channelType, timeout);

        if(commManager.EnableMultiPath())
        {
          Logger.Log(LoggingLevel.Verbose, "Multi path enabled");
        }
      }
      catch(Exception e)
      {
        Logger.Log(LoggingLevel.Error, e.Message);
        // Every failure here gets the Timeout code, including a failure in EnableMultiPath.
        throw new EAException(EAException.EAErrorCode.Timeout.ToString(), e);
      }
    }

    public void EnableChannel(EChannelType channelType) 
    {
      try
      {
        // The cached channel is shared with DisableChannel and GetNetworkStatus; a null result
        // leaves nothing enabled and no exception.
        channel = commManager.GetChannel(channelType);
        if(channel != null)
        {
          if(channel.IsEnabled)
          {
            Logger.Log(LoggingLevel.Debug, $"Comm Channel enabled");
          }
          else
          {
            Logger.Log(LoggingLevel.Debug, $"Comm Channel not enabled");
            channel.Enable();
          }
        }
      }
      catch(ChannelException ce)
      {             
        Logger.Log(LoggingLevel.Error, $"Comm Channel exception: {ce.Message}");
        throw new EAException(EAException.EAErrorCode.GeneralError.ToString(), ce);
      } 
      catch(Exception e)
      {
        Logger.Log(LoggingLevel.Error, $"Exception: {e.Message}");
        throw new EAException(EAException.EAErrorCode.GeneralError.ToString(), e);
      }
    }

    public void DisableChannel(EChannelType channelType)
    {
      try
      {
        if(this.channel != null)
        {
          if(this.channel.IsEnabled)
          {
            this.channel.Disable();
            // Clearing the cache makes the next GetNetworkStatus fetch the channel again; a
            // channel that is already disabled stays cached.
            this.channel = null;
            Logger.Log(LoggingLevel.Debug, $"Comm Channel disabled");
          }
        }
      }
      catch(ChannelException ce)
      {
        Logger.Log(LoggingLevel.Info, $"Comm Channel exception: {ce.Message}");
        throw new EAException(EAException.EAErrorCode.Timeout.ToString(), ce);
      }
    }
    
    public NetworkStatus GetNetworkStatus(EChannelType channelType)
    {
      // Once a channel is cached, channelType is not consulted.
      if(this.channel == null)
      {
        this.channel = this.commManager.GetChannel(channelType);
      }

      if(this.channel != null) 
      {
        if(this.channel.IsEnabled)
        {
          Logger.Log(LoggingLevel.Verbose, $"Communication channel open");
          return NetworkStatus.OPEN;
        }
       
        Logger.Log(LoggingLevel.Verbose, $"Communication channel closed");
        return NetworkStatus.CLOSED;
      }
      
      Logger.Log(LoggingLevel.Verbose, $"Communication channel error");
      // ERROR means no channel object could be obtained, not that the channel failed.
      return NetworkStatus.ERROR;
    }
  }
}
