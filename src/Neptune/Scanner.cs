using System;
using Com.Pax.Dal;
using Com.Pax.Dal.Entity;
using Java.Lang;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.BarcodeReader;
using Object = Java.Lang.Object;

namespace MelveDex.Engine.Plugin.SytaRen.Droid.Neptune
{
  /// <summary>
  /// Derives from Java.Lang.Object so that this instance can be passed to the Java scanner as its
  /// listener.
  /// </summary>
  public class Scanner : Object, IScannerScanListener
  {
    private IScanner scanner;

    /// <summary>
    /// Pax barcode reader using the scanner of the Pax device.
    /// </summary>
    /// <param name="dal">Pax device access layer</param>
    /// <param name="scannerType">Scanner to use</param>
    /// <param name="barcodeRead">Handler notified of each scanned code</param>
    public Scanner(IDAL dal, EScannerType scannerType, BarcodeEventHandler barcodeRead)
    {
      this.scanner = dal.GetScanner(scannerType);
      this.BarcodeDataReceived += barcodeRead;
    }

    public event BarcodeEventHandler BarcodeDataReceived;
    
    /// <summary>
    /// Starts scan
    /// </summary>
    public void Scan()
    {
      Logger.Log(LoggingLevel.Debug, $"Scanner.Scan");
      // When GetScanner gave no scanner, no scan starts and no event is raised.
      if (this.scanner != null)
      {
        this.scanner.Open();
        Logger.Log(LoggingLevel.Info, $"Scanner is open");
        /// the scanner will offer results asynchronously via the Listener attribute.
        /// Callback - onScannerRead, OnCancel or OnFinish
        this.scanner.Start(this);
      }
    }

    public void OnCancel()
    {
      Logger.Log(LoggingLevel.Debug, $"Pax.Scanner.OnCancel");
      // Closing on both cancel and finish pairs with the Open in Scan, so each scan reopens the
      // device.
      scanner.Close();
    }

    public void OnFinish()
    {
      Logger.Log(LoggingLevel.Debug, $"Pax.Scanner.OnFinish");
      scanner.Close();
    }

    public void onScannerRead(string p0)  // mind the small o.
    {
      Logger.Log(LoggingLevel.Debug, $"Pax.Scanner.OnScannerRead|p0={p0}");
      
      // Every read is reported as QRCODE, whatever symbology was actually scanned.
      BarcodeDataReceived?.Invoke(p0, BarcodeType.QRCODE);
    }
  }
}
