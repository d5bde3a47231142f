// Does the engine's part: creates the plug-in's classes and calls them, one job a command.
using System;
using System.Globalization;
using Android.Content;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.SytaRen.Droid;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                EFT eft = new EFT();
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "purchase":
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
                    default:
                        Console.Error.WriteLine("usage: purchase|refund|void <callerPackage> <schema> <transactionId> <amount>, or last <callerPackage> <schema>");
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
            return new AmountBreakdown { TotalAmount = decimal.Parse(amount, CultureInfo.InvariantCulture) };
        }

        private static void PrintIntent(object intentObj)
        {
            Intent intent = (Intent)intentObj;
            Console.WriteLine(intent.Action);
            Console.WriteLine(intent.Data);
        }
    }
}
