// Stand-in for the MelveDex engine, the host program that loads this plug-in: only the types and
// members that the plug-in (and the example, in the engine's place) use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelveDex.Engine.Core
{
    /// <summary>
    /// Logging levels of the engine.
    /// </summary>
    public enum LoggingLevel
    {
        Verbose,
        Debug,
        Info,
        Error
    }

    /// <summary>
    /// The engine's log: writes each message to standard error.
    /// </summary>
    public static class Logger
    {
        public static void Log(LoggingLevel level, string message)
        {
            Console.Error.WriteLine($"[{level}] {message}");
        }
    }

    /// <summary>
    /// Base of the exceptions that the engine hands on to its caller.
    /// </summary>
    public class EngineException : Exception
    {
        public EngineException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}

namespace MelveDex.Engine.Domain.EFT
{
    using MelveDex.Engine.Core;

    /// <summary>
    /// Payment initiation service: builds what starts a transaction in the payment app.
    /// </summary>
    public interface IPIS
    {
        object GetPurchaseInitiationService(PurchaseRequest request, string applicationName, string schema);
        object GetRefundInitiationService(RefundRequest request, string applicationName, string schema);
        object GetVoidInitiationService(VoidRequest request, string applicationName, string schema);
        object GetLastTransaction(string applicationName, string schema);
    }

    /// <summary>
    /// Reads the payment app's reply.
    /// </summary>
    public interface IEFT
    {
        TransactionResponse ProcessResponse(object intentObj, object contextObj);
        TransactionType GetTransactionType(object intentObj, object contextObj);
    }

    public class AmountBreakdown
    {
        public decimal TotalAmount { get; set; }
    }

    public class BaseRequest
    {
        public AmountBreakdown AmountBreakdown { get; set; }
        public string TransactionId { get; set; }
    }

    public class PurchaseRequest : BaseRequest
    {
    }

    public class RefundRequest : BaseRequest
    {
    }

    public class VoidRequest : BaseRequest
    {
    }

    public enum TransactionType { Purchase, Refund, Void, Unsupported }

    public enum AuthorizationStatus { Unknown, Approved, Declined, Cancelled }

    public enum ResultCode { Success, GeneralError }

    public enum TenderType { CreditCard, DebitCard }

    public enum EFTVerificationMethod { None, Pin }

    public enum ReceiptType { Customer, Merchant }

    public enum TextSize { Normal, Large }

    public enum TextWeight { Regular, Bold }

    public enum ParamName { AmountBreakdown, TransactionId, ApplicationIdentification, TransactionType }

    public class ReceiptLine
    {
        public string Line { get; set; }
        public TextSize TextSize { get; set; }
        public TextWeight TextWeight { get; set; }
    }

    public class Receipt
    {
        public Receipt(ReceiptType type)
        {
            Type = type;
        }

        public ReceiptType Type { get; }
        public List<ReceiptLine> Lines { get; } = new List<ReceiptLine>();
    }

    /// <summary>
    /// The outcome of a transaction, as the engine gets it from an EFT plug-in.
    /// </summary>
    public class TransactionResponse
    {
        public AmountBreakdown AmountBreakdown { get; set; }
        public TransactionType TransactionType { get; set; }
        public string TransactionId { get; set; }
        public AuthorizationStatus AuthorizationStatus { get; set; }
        public string EftMessage { get; set; }
        public string EFTTransactionId { get; set; }
        public string MaskedCardNumber { get; set; }
        public string TransactionDateTime { get; set; }
        public string CardIssuer { get; set; }
        public TenderType TenderType { get; set; }
        public ResultCode ResultCode { get; set; }
        public EFTVerificationMethod VerificationMethod { get; set; }
        public Receipt CustomerReceipt { get; set; }
        public Receipt MerchantReceipt { get; set; }

        /// <summary>
        /// Lists the fields, one a line.
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine,
                $"TransactionType: {TransactionType}",
                $"AuthorizationStatus: {AuthorizationStatus}",
                $"ResultCode: {ResultCode}",
                $"TotalAmount: {AmountBreakdown?.TotalAmount.ToString("0.00", CultureInfo.InvariantCulture)}",
                $"TransactionId: {TransactionId}",
                $"EFTTransactionId: {EFTTransactionId}",
                $"EftMessage: {EftMessage}",
                $"MaskedCardNumber: {MaskedCardNumber}",
                $"TransactionDateTime: {TransactionDateTime}",
                $"CardIssuer: {CardIssuer}",
                $"TenderType: {TenderType}",
                $"VerificationMethod: {VerificationMethod}");
        }
    }

    /// <summary>
    /// An error of an EFT plug-in, with its code.
    /// </summary>
    public class EFTException : EngineException
    {
        public enum EFTErrorCode { UnknownException, Unsuccessful, BrowserActivityFailure, InvalidArgument }

        public EFTException(EFTErrorCode errorCode, string message, Exception innerException = null) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public EFTErrorCode ErrorCode { get; }
    }

    /// <summary>
    /// An invalid argument given to an EFT plug-in, with the parameter it concerns.
    /// </summary>
    public class EFTArgumentException : EFTException
    {
        public EFTArgumentException(EFTErrorCode errorCode, ParamName paramName, string message) : base(errorCode, message)
        {
            ParamName = paramName;
        }

        public ParamName ParamName { get; }
    }
}

namespace MelveDex.Engine.Domain.ExternalAccessoryManagement
{
    using MelveDex.Engine.Core;

    /// <summary>
    /// An error of an external accessory (scanner, network channel).
    /// </summary>
    public class EAException : EngineException
    {
        public enum EAErrorCode { Timeout, GeneralError }

        public EAException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace MelveDex.Engine.Domain.BarcodeReader
{
    public enum BarcodeType { QRCODE }

    public delegate void BarcodeEventHandler(string data, BarcodeType type);
}
