using System.IO;
using System.Linq;
using Android.Content;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.SytaRen.Droid;
using Xunit;

namespace Tests
{
    public class ResponseTests
    {
        /// <summary>
        /// The reply's id Q1 differs from the JSON's T1001 on purpose: when the file is read, the
        /// response takes the JSON's id.
        /// </summary>
        private const string Approved = "callerTrxId=Q1&paymentType=PAYMENT&result=APPROVED&message=OK";

        /// <summary>
        /// The payment app's reply: the caller's uri with the result's keys, and the JSON file as the extra "extendedUri".
        /// </summary>
        private static Intent Reply(string query, string jsonPath = null)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("myshop:?callerPackage=com.example.shop&" + query));
            if (jsonPath != null)
            {
                intent.PutExtra("extendedUri", Android.Net.Uri.Parse(new System.Uri(jsonPath).AbsoluteUri));
            }
            return intent;
        }

        private static string JsonFile(string json)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, json);
            return path;
        }

        private static string PaymentJson(string receipt)
        {
            // amount 1250 reads back as 12.50. The masked number keeps binOrAbi as its first six
            // digits: "541333" plus "******0019" gives "541333******0019".
            return JsonFile("{\"amount\":1250,\"callerTrxId\":\"T1001\",\"stan\":\"000123\",\"binOrAbi\":\"541333\",\"maskedPan\":\"************0019\","
                + "\"applicationLabel\":\"MasterCard\",\"cardInputType\":\"ICC\",\"result\":\"APPROVED\",\"operation\":\"PAYMENT\",\"receipt\":\"" + receipt + "\"}");
        }

        [Fact]
        public void ApprovedPaymentIsReadFromTheJsonFile()
        {
            // "\\n" puts a backslash-n into the JSON, which JSON decodes to a newline, so the
            // receipt has four lines.
            string receipt = "PURCHASE\\nAMOUNT EUR 12.50\\nTERMINAL 12345678 MERCHANT 42\\nCUSTOMER COPY";

            TransactionResponse response = new EFT().ProcessResponse(Reply(Approved, PaymentJson(receipt)), new Context());

            Assert.Equal(TransactionType.Purchase, response.TransactionType);
            Assert.Equal(AuthorizationStatus.Approved, response.AuthorizationStatus);
            Assert.Equal(ResultCode.Success, response.ResultCode);
            Assert.Equal(12.50m, response.AmountBreakdown.TotalAmount);
            Assert.Equal("T1001", response.TransactionId);
            Assert.Equal("000123", response.EFTTransactionId);
            Assert.Equal("541333******0019", response.MaskedCardNumber);
            Assert.Equal(TenderType.CreditCard, response.TenderType);
            Assert.Equal(EFTVerificationMethod.Pin, response.VerificationMethod);
            // The customer copy inserts a "\n" line and a banner after the first two lines. The
            // merchant copy replaces the last line with "MERCHANT COPY", bolds the first line and
            // enlarges the last.
            Assert.Equal(new[] { "PURCHASE", "AMOUNT EUR 12.50", "\n", "--- CUSTOMER COPY ---", "TERMINAL 12345678 MERCHANT 42", "CUSTOMER COPY" },
                response.CustomerReceipt.Lines.Select(line => line.Line));
            Assert.Equal(new[] { "PURCHASE", "AMOUNT EUR 12.50", "TERMINAL 12345678 MERCHANT 42", "MERCHANT COPY" },
                response.MerchantReceipt.Lines.Select(line => line.Line));
            Assert.Equal(TextWeight.Bold, response.MerchantReceipt.Lines[0].TextWeight);
            Assert.Equal(TextSize.Normal, response.MerchantReceipt.Lines[2].TextSize);
            Assert.Equal(TextSize.Large, response.MerchantReceipt.Lines[3].TextSize);
        }

        [Theory]
        [InlineData("callerTrxId=T1&paymentType=PAYMENT&result=DECLINED", AuthorizationStatus.Declined)]
        [InlineData("callerTrxId=T1&paymentType=PAYMENT&message=ABORTED", AuthorizationStatus.Cancelled)]
        public void ReplyThatDidNotGoThroughReadsNoFile(string query, AuthorizationStatus status)
        {
            // The named file does not exist, so these passing assertions show that no file is
            // read. Declined comes from result, and Cancelled from message=ABORTED with no result.
            Intent reply = Reply(query, Path.Combine(Path.GetTempPath(), "no-such-reply.json"));

            TransactionResponse response = new EFT().ProcessResponse(reply, new Context());

            Assert.Equal(status, response.AuthorizationStatus);
            Assert.Equal("T1", response.TransactionId);
            Assert.Null(response.CustomerReceipt);
            Assert.Equal(TransactionType.Purchase, new EFT().GetTransactionType(reply, new Context()));
        }

        [Fact]
        public void ReplyThatCannotBeReadThrowsEFTException()
        {
            EFT eft = new EFT();
            // An empty JSON file cannot be parsed; a reply or context of the wrong type also gives
            // EFTException.
            Intent reply = Reply(Approved, JsonFile(""));

            Assert.Equal("Could not read file from Pax", Assert.Throws<EFTException>(() => eft.ProcessResponse(reply, new Context())).Message);
            Assert.Throws<EFTException>(() => eft.ProcessResponse("reply", new Context()));
            Assert.Throws<EFTException>(() => eft.GetTransactionType(reply, "context"));
        }

        [Fact]
        public void TransactionTypeComesFromTheReceipt()
        {
            // Both paymentType and the JSON's operation say PAYMENT, yet the receipt's REFUND line
            // makes it a refund.
            string refund = PaymentJson("SYTAREN SHOP\\nREFUND\\nAMOUNT EUR 12.50");

            Assert.Equal(TransactionType.Refund, new EFT().GetTransactionType(Reply(Approved, refund), new Context()));
        }
    }
}
