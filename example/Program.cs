// Does the engine's part: creates the plug-in's classes and calls them, one command each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Content;
using Com.Pax.Dal;
using Com.Pax.Dal.Entity;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.SytaRen.Droid;
using MelveDex.Engine.Plugin.SytaRen.Droid.Neptune;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                EFT eft = new EFT();
                // With no arguments the empty string falls to the usage text and exit code 2.
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "purchase":
                        // Arguments in order: caller package, schema, transaction id, amount. The
                        // id and amount go into the request; the package and schema go to the
                        // service separately.
                        PrintIntent(eft.GetPurchaseInitiationService(new PurchaseRequest { AmountBreakdown = Amount(args[4]), TransactionId = args[3] }, args[1], args[2]));
                        break;
                    case "refund":
                        PrintIntent(eft.GetRefundInitiationService(new RefundRequest { AmountBreakdown = Amount(args[4]), TransactionId = args[3] }, args[1], args[2]));
                        break;
                    case "void":
                        PrintIntent(eft.GetVoidInitiationService(new VoidRequest { AmountBreakdown = Amount(args[4]), TransactionId = args[3] }, args[1], args[2]));
                        break;
                    case "last":
                        PrintIntent(eft.GetLastTransaction(args[1], args[2]));
                        break;
                    case "response":
                        // The reply's JSON file, when given, is read through this context's
                        // content resolver.
                        TransactionResponse response = eft.ProcessResponse(Reply(args), new Context());
                        Console.WriteLine(response);
                        PrintReceipt("customer receipt:", response.CustomerReceipt);
                        PrintReceipt("merchant receipt:", response.MerchantReceipt);
                        break;
                    case "type":
                        Console.WriteLine(eft.GetTransactionType(Reply(args), new Context()));
                        break;
                    case "scan":
                        // Codes come from standard input, one non-empty line each, and are
                        // reported as they are read.
                        new Scanner(new StandInTerminal(Console.In), EScannerType.REAR, (data, type) => Console.WriteLine($"{type} {data}")).Scan();
                        break;
                    case "network":
                        // Channel names must match the enum's case, as WIFI; the timeout is in
                        // milliseconds.
                        Network(Enum.Parse<EChannelType>(args[1]), args.Length > 2 ? int.Parse(args[2]) : (int?)null);
                        break;
                    default:
                        Console.Error.WriteLine("usage: purchase|refund|void <callerPackage> <schema> <transactionId> <amount>, last <callerPackage> <schema>, response|type <replyUri> [<jsonFile>], scan, or network <WIFI|MOBILE|LAN> [<timeoutMs>]");
                        return 2;
                }
                return 0;
            }
            catch (EngineException ex)
            {
                Console.WriteLine("error: " + ex.Message);
                return 1;
            }
        }

        private static AmountBreakdown Amount(string amount)
        {
            // The invariant culture makes "12.50" mean 12.50 in every locale, never 1250.
            return new AmountBreakdown { TotalAmount = decimal.Parse(amount, CultureInfo.InvariantCulture) };
        }

        /// <summary>
        /// The payment app's reply: its URI, and the JSON file as the extra "extendedUri" when one is given.
        /// </summary>
        private static Intent Reply(string[] args)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[1]));
            if (args.Length > 2)
            {
                intent.PutExtra("extendedUri", Android.Net.Uri.Parse(new Uri(Path.GetFullPath(args[2])).AbsoluteUri));
            }
            return intent;
        }

        private static void PrintReceipt(string title, Receipt receipt)
        {
            Console.WriteLine(title);
            // A reply that did not go through carries no receipt, so only the title is printed.
            foreach (ReceiptLine line in receipt?.Lines ?? new List<ReceiptLine>())
            {
                Console.WriteLine(line.Line);
            }
        }

        /// <summary>
        /// Enables the channel on the stand-in terminal, then disables it, printing the network status each time.
        /// </summary>
        private static void Network(EChannelType channelType, int? timeout)
        {
            // No scanner codes are needed here, so the reader is empty.
            Communication communication = new Communication(new StandInTerminal(TextReader.Null));
            Console.WriteLine("before: " + communication.GetNetworkStatus(channelType));
            if (timeout.HasValue)
            {
                communication.EnableChannel(channelType, timeout.Value);
            }
            else
            {
                communication.EnableChannel(channelType);
            }
            Console.WriteLine("enabled: " + communication.GetNetworkStatus(channelType));
            communication.DisableChannel(channelType);
            Console.WriteLine("disabled: " + communication.GetNetworkStatus(channelType));
        }

        private static void PrintIntent(object intentObj)
        {
            // The services return object; on this platform it is an Intent, and anything else
            // throws InvalidCastException here.
            Intent intent = (Intent)intentObj;
            Console.WriteLine(intent.Action);
            Console.WriteLine(intent.Data);
        }
    }
}
