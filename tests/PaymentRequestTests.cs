using Android.Content;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.SytaRen.Droid;
using Xunit;

namespace Tests
{
    public class PaymentRequestTests
    {
        /// <summary>
        /// The amount 12.50 is sent as 1250. callerTrxId is the request's transaction id, and uri
        /// is the schema with a colon, "myshop:", percent-encoded as "myshop%3A". The keys stay in
        /// this order.
        /// </summary>
        private const string Query = "callerPackage=com.example.shop&amount=1250&callerTrxId=T1001&confirmOperation=false&receiptByEcr=true&uri=myshop%3A";

        [Theory]
        [InlineData("purchase", "PAYMENT")]
        [InlineData("refund", "REFUND")]
        [InlineData("void", "REVERSAL")]
        public void PaymentIntentOpensThePaymentApp(string operation, string paymentType)
        {
            EFT eft = new EFT();
            AmountBreakdown amount = new AmountBreakdown { TotalAmount = 12.50m };
            Intent intent = (Intent)(operation switch
            {
                "purchase" => eft.GetPurchaseInitiationService(new PurchaseRequest { AmountBreakdown = amount, TransactionId = "T1001" }, "com.example.shop", "myshop"),
                "refund" => eft.GetRefundInitiationService(new RefundRequest { AmountBreakdown = amount, TransactionId = "T1001" }, "com.example.shop", "myshop"),
                _ => eft.GetVoidInitiationService(new VoidRequest { AmountBreakdown = amount, TransactionId = "T1001" }, "com.example.shop", "myshop"),
            });

            Assert.Equal(Intent.ActionView, intent.Action);
            // paymentType comes last: purchase gives PAYMENT, refund REFUND, void REVERSAL.
            Assert.Equal("pax://payment?" + Query + "&paymentType=" + paymentType, intent.Data.ToString());
            // Both flags must be set, not just one.
            Assert.Equal(ActivityFlags.NewTask | ActivityFlags.ClearTask, intent.Flags);
        }

        [Fact]
        public void LastTransactionIntentAsksTheServiceForTheLastResult()
        {
            Intent intent = (Intent)new EFT().GetLastTransaction("com.example.shop", "myshop");

            Assert.Equal(Intent.ActionView, intent.Action);
            // The last-transaction request carries only the caller, the return uri and the
            // operation, with no amount or transaction id.
            Assert.Equal("pax://service?callerPackage=com.example.shop&uri=myshop%3A&serviceOperation=LAST_PAYMENT_RESULT", intent.Data.ToString());
            Assert.Equal(ActivityFlags.NewTask | ActivityFlags.ClearTask, intent.Flags);
        }

        [Fact]
        public void InvalidRequestReachesTheCallerAsArgumentException()
        {
            EFT eft = new EFT();
            AmountBreakdown amount = new AmountBreakdown { TotalAmount = 5 };

            // Each call fails on one argument: a missing amount, an empty transaction id, an empty
            // package. An empty schema is also reported as ApplicationIdentification.
            Assert.Equal(ParamName.AmountBreakdown, Assert.Throws<EFTArgumentException>(
                () => eft.GetPurchaseInitiationService(new PurchaseRequest { TransactionId = "T1" }, "com.example.shop", "myshop")).ParamName);
            Assert.Equal(ParamName.TransactionId, Assert.Throws<EFTArgumentException>(
                () => eft.GetRefundInitiationService(new RefundRequest { AmountBreakdown = amount, TransactionId = "" }, "com.example.shop", "myshop")).ParamName);
            Assert.Equal(ParamName.ApplicationIdentification, Assert.Throws<EFTArgumentException>(
                () => eft.GetVoidInitiationService(new VoidRequest { AmountBreakdown = amount, TransactionId = "T1" }, "", "myshop")).ParamName);
            EFTArgumentException noSchema = Assert.Throws<EFTArgumentException>(() => eft.GetLastTransaction("com.example.shop", ""));
            Assert.Equal(ParamName.ApplicationIdentification, noSchema.ParamName);
            Assert.Equal("Schema can't be null or empty", noSchema.Message);
        }
    }
}
