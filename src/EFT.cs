/*
 * Builds Android view intents whose custom-scheme URIs ask an external payment app to run a
 * purchase, refund, void or last-result query, and turns the intent that comes back into a
 * TransactionResponse. Each initiation method validates its inputs, gets a URI builder with the
 * shared query parameters from GetBaseBuilder or GetServiceBuilder, adds the operation parameter,
 * and returns the intent for the caller to start. On return, ProcessQuery reads the fields carried
 * in the returned URI, and GetJson loads the JSON result from a content URI in the extras, but
 * only when that URI reported approval. QueryAndJsonToResponse then lets the JSON values override
 * the URI values. The class holds no state, so one instance can serve every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.EFT;
using Android.Net;
using Android.OS;
using MelveDex.Engine.Core;
using Newtonsoft.Json;

namespace MelveDex.Engine.Plugin.SytaRen.Droid
{
    /// <summary>
    /// Implements both IEFT and IPIS with no fields, so its methods depend only on their arguments
    /// and on the intent the payment app returns.
    /// </summary>
    public class EFT: IEFT, IPIS
    {
        #region Construction
        /// <summary> 
        /// constructor 
        /// </summary> 
        public EFT()
        {
        }
        #endregion

        #region IEFT
        #region PIS
        /// <inheritdoc/> 
        public object GetPurchaseInitiationService(PurchaseRequest request, string applicationName, string schema)
        {
           
            // Errors of type EngineException are logged and rethrown unchanged; any other
            // exception is logged and wrapped in an EFTException with code UnknownException,
            // keeping the original as its inner exception.
            try
            {
                Logger.Log(LoggingLevel.Verbose, "GetPurchaseIntent()");
                ValidateData(request, applicationName, schema);

                // GetBaseBuilder has already set the scheme and authority, so setting them again
                // changes nothing; paymentType is appended after the shared parameters, so it is
                // the last query parameter.
                Android.Net.Uri.Builder builder = GetBaseBuilder(request.AmountBreakdown, request.TransactionId, applicationName, schema);
                // TransactionTypeToString maps Purchase to "PAYMENT", which is the wire value for
                // this operation.
                builder.Scheme("pax")
                .Authority("payment")
                .AppendQueryParameter("paymentType", TransactionTypeToString(TransactionType.Purchase));

                // ActionView with the built URI lets Android resolve whichever activity is
                // registered for that scheme and authority.
                Intent intent = new Intent(Intent.ActionView, builder.Build());
                // SetFlags replaces any existing flags with NewTask, and AddFlags then ORs in
                // ClearTask, which Android only honours together with NewTask.
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);


                // Returned as object so the interface stays free of Android types; the caller must
                // start the activity and later pass the result intent to ProcessResponse.
                return intent;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create purchase intent" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create purchase intent" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.UnknownException, "Failed to create purchase intent", ex);
            }
        }

        /// <inheritdoc/> 
        public object GetRefundInitiationService(RefundRequest request, string applicationName, string schema)
        {
            
            try
            {
                Logger.Log(LoggingLevel.Verbose, "GetRefundIntent()");
                ValidateData(request, applicationName, schema);
                // Same shared parameters as a purchase; only the paymentType value differs.
                Android.Net.Uri.Builder builder = GetBaseBuilder(request.AmountBreakdown, request.TransactionId, applicationName, schema);
                builder.Scheme("pax")
                .Authority("payment")
                .AppendQueryParameter("paymentType", TransactionTypeToString(TransactionType.Refund));

                Intent intent = new Intent(Intent.ActionView, builder.Build());
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);

                return intent;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create refund intent" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create refund intent" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.UnknownException, "Failed to create refund intent", ex);
            }
        }

        /// <inheritdoc/> 
        public object GetVoidInitiationService(VoidRequest request, string applicationName, string schema)
        {
           
            try
            {
                Logger.Log(LoggingLevel.Verbose, "GetVoidIntent()");
                ValidateData(request, applicationName, schema);
                Android.Net.Uri.Builder builder = GetBaseBuilder(request.AmountBreakdown, request.TransactionId, applicationName, schema);
                builder.Scheme("pax")
                .Authority("payment")
                .AppendQueryParameter("paymentType", TransactionTypeToString(TransactionType.Void));

                Intent intent = new Intent(Intent.ActionView, builder.Build());
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);

                return intent;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create void intent" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create void intent" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.UnknownException, "Failed to create void intent", ex);
            }
        }

        /// <inheritdoc/> 
        public object GetLastTransaction(string applicationName, string schema)
        {
            
            try
            {
                Logger.Log(LoggingLevel.Verbose, "GetLastTransaction()");
                // Only the application name and schema are needed here because no amount or
                // transaction id is sent.
                ValidateData(applicationName, schema);

                // The service builder carries only callerPackage and the return uri, with no
                // amount, callerTrxId or receipt options.
                Android.Net.Uri.Builder builder = GetServiceBuilder(applicationName, schema);
                // The "service" authority with serviceOperation LAST_PAYMENT_RESULT asks for the
                // result of the latest payment instead of starting a new one.
                builder.Scheme("pax")
                .Authority("service")
                .AppendQueryParameter("serviceOperation", "LAST_PAYMENT_RESULT");


                Intent intent = new Intent(Intent.ActionView, builder.Build());
                intent.SetFlags(ActivityFlags.NewTask);
                intent.AddFlags(ActivityFlags.ClearTask);

                return intent;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to get last transaction" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to get last transaction" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.UnknownException, "Failed to get last transaction", ex);
            }
        }
        #endregion

        #region Processes

        /// <inheritdoc/> 
        public TransactionResponse ProcessResponse(object intentObj, object contextObj)
        {
            try
            {
                Logger.Log(LoggingLevel.Verbose, "ProcessIntentResponse");

                Android.Content.Context context;
                Intent intent;
                // A null intentObj or contextObj fails the is check too, so nulls end up in the
                // EFTException below rather than a NullReferenceException.
                if (intentObj is Intent && contextObj is Context)
                {
                    context = contextObj as Android.Content.Context;
                    intent = intentObj as Intent;
                }
                else
                {
                    Logger.Log(LoggingLevel.Error, "intent and context need to be of the type Intent and Context");
                    throw new EFTException(EFTException.EFTErrorCode.UnknownException, "intent and context need to be of the type Intent and Context");
                }

                // Reads callerTrxId, paymentType, result and the message fields from the returned
                // URI; GetJson parses the same URI again internally.
                TransactionResponse queryResponse = ProcessQuery(intent);

                // Null unless the URI result was approved, the intent has extras and the file
                // holds JSON other than a literal null.
                JsonPurchaseResponse jsonResponse = GetJson(intent, context);

                if (jsonResponse == null)
                {
                    // With no JSON, an Unknown status (no result parameter, "NOT_DEFINED" or any
                    // unrecognised value) is reported as Cancelled; Declined and Cancelled stay as
                    // they are.
                    if (queryResponse.AuthorizationStatus.Equals(AuthorizationStatus.Unknown))
                    {
                        queryResponse.AuthorizationStatus = AuthorizationStatus.Cancelled;
                    }
                }
                else
                {
                    // Merges the JSON into the query response, overwriting amount, ids, status,
                    // message and receipts.
                    QueryAndJsonToResponse(ref queryResponse, jsonResponse);
                }
                Logger.Log(LoggingLevel.Info, queryResponse.ToString());

                return queryResponse;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not process the response: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not process the response: " + ex.Message);
                // Unlike the initiation methods, unexpected failures here use the Unsuccessful
                // code.
                throw new EFTException(EFTException.EFTErrorCode.Unsuccessful, "Could not process the response", ex);
            }
        }

        /// <inheritdoc/> 
        public TransactionType GetTransactionType(object intentObj, object contextObj)
        {
           
            try
            {
                Logger.Log(LoggingLevel.Verbose, "GetTransactionType");
                Android.Content.Context context;
                Intent intent;
                if (intentObj is Intent && contextObj is Context)
                {
                    context = contextObj as Android.Content.Context;
                    intent = intentObj as Intent;
                }
                else
                {
                    Logger.Log(LoggingLevel.Error, "intent and context need to be of the type Intent and Context");
                    throw new EFTException(EFTException.EFTErrorCode.UnknownException, "intent and context need to be of the type Intent and Context");
                }

                // Null whenever the returned URI was not approved or carried no extras.
                JsonPurchaseResponse jsonResponse = GetJson(intent, context);

                if (jsonResponse == null)
                {
                    // Without JSON the type defaults to Purchase, whatever operation was actually
                    // requested.
                    return TransactionType.Purchase;
                }

                // The receipt text is split and styled exactly as for the customer copy, and the
                // first line naming an operation decides the type; for example a line "REFUND"
                // yields Refund.
                Receipt receipt = CreateReceipt(jsonResponse.receipt, ReceiptType.Customer);
                TransactionType type = TransactionType.Unsupported;
                foreach (ReceiptLine line in receipt.Lines)
                {
                    type = GetTransactionTypeFromLineValue(line.Line);
                    if (!type.Equals(TransactionType.Unsupported))
                    {
                        break;
                    }
                }
                // Stays Unsupported when the receipt is null or no line contains one of the
                // keywords.
                return type;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not GetTransactionType: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Could notGetTransactionType: " + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.Unsuccessful, "Could not process the response", ex);
            }
        }

        /// <summary> 
        /// Processes the response from the SytaRen plugin
        /// </summary> 
        /// <param name="intent">The intent</param> 
        /// <returns>An transactionResponse object</returns>
        private TransactionResponse ProcessQuery(Intent intent)
        {
            
            try
            {
               
                // The whole URI string is parsed, scheme and path included, not just its query
                // part.
                string data = intent.Data.ToString();
                Logger.Log(LoggingLevel.Info, "Data: " + data);
          
                // Splitting on both '&' and '=' gives a flat array in which each key is followed
                // by its value; for example "...&result=APPROVED&message=OK" gives "result",
                // "APPROVED", "message", "OK".
                string[] splitData = data.Split('&', '=');

                // A fresh AmountBreakdown lets QueryAndJsonToResponse set TotalAmount without a
                // null check, and Unsupported marks a missing paymentType so the JSON operation or
                // receipt can fill it in later.
                TransactionResponse finalResponse = new TransactionResponse()
                {
                    AmountBreakdown = new AmountBreakdown(),
                    TransactionType = TransactionType.Unsupported
                };

                // Every element is tested as a key and the next one read as its value; a key that
                // is the last element makes splitData[i + 1] throw, which ends up as a
                // BrowserActivityFailure EFTException.
                for (int i = 0; i < splitData.Length; i++)
                {
                    // Keys are lower-cased before comparing, so "callerTrxId" and "CALLERTRXID"
                    // both match.
                    string key = splitData[i].ToLower();
                    if (key.Equals("callertrxid"))
                    {
                        // Percent-decoded, so "T%201" becomes "T 1".
                        finalResponse.TransactionId = System.Uri.UnescapeDataString(splitData[i + 1]);
                    }
                    else if (key.Equals("paymenttype"))
                    {
                        finalResponse.TransactionType = GetTransactionTypeFromLineValue(splitData[i + 1].ToUpper());
                    }
                    else if (key.Equals("result"))
                    {
                        // The result value is used without decoding and must match a status name
                        // exactly, for example "APPROVED".
                        finalResponse.AuthorizationStatus = GetAuthorizationStatus(splitData[i + 1]);
                    }
                    else if (key.Equals("message"))
                    {
                        // message and optmessage are appended to EftMessage in URI order with no
                        // separator between them.
                        finalResponse.EftMessage += System.Uri.UnescapeDataString(splitData[i + 1]);
                    }
                    else if (key.Equals("optmessage"))
                    {
                        finalResponse.EftMessage += System.Uri.UnescapeDataString(splitData[i + 1]);
                    }
                }
                return finalResponse;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not ProcessQuery: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not ProcessQuery: " + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.BrowserActivityFailure, "Could not process the response from SytaRen query", ex);
            }
        }

        /// <summary> 
        /// gets the base builder object 
        /// </summary> 
        /// <param name="amountBreakdown">AmountBreakdown object</param> 
        /// <param name="transactionId">Transaction Id</param> 
        /// <param name="applicationName">Application Identification</param> 
        /// <param name="schema">Schema name used for the transaction ID</param> 
        /// <returns>the builder object</returns> 
        private Android.Net.Uri.Builder GetBaseBuilder(AmountBreakdown amountBreakdown, string transactionId, string applicationName, string schema)
        {
        
            try
            {
                // This second builder only produces the string sent as the uri parameter; it holds
                // the caller's scheme and nothing else.
                Android.Net.Uri.Builder callerUriBuilder = new Android.Net.Uri.Builder();
                callerUriBuilder.Scheme(schema);
    
                // Converts the total to minor units: 12.34 becomes 1234, and the cast drops any
                // fraction beyond that, so 12.345 also gives 1234.
                int amount = (int)(amountBreakdown.TotalAmount * 100);
              
                Android.Net.Uri.Builder builder = new Android.Net.Uri.Builder();
                // Query parameters appear in this order, and callers append paymentType after
                // them; confirmOperation and receiptByEcr are always sent as "false" and "true".
                builder.Scheme("pax")
                .Authority("payment")
                .AppendQueryParameter("callerPackage", applicationName)
                .AppendQueryParameter("amount", amount.ToString())
                .AppendQueryParameter("callerTrxId", transactionId)
                .AppendQueryParameter("confirmOperation", "false")
                .AppendQueryParameter("receiptByEcr", "true")
                .AppendQueryParameter("uri", callerUriBuilder.Build().ToString());

                Logger.Log(LoggingLevel.Debug, "[Builder] " + builder.ToString());
                return builder;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create the base builder" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create the base builder" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.Unsuccessful, "Failed to create the base builder", ex);
            }
        }

        /// <summary> 
        /// gets the base builder object 
        /// </summary> 
        /// <param name="applicationName">Application Identification</param> 
        /// <param name="schema">Schema name used for the transaction ID</param> 
        /// <returns>the builder object</returns> 
        private Android.Net.Uri.Builder GetServiceBuilder(string applicationName, string schema)
        {
        
            try
            {
                // As in GetBaseBuilder, the return uri carries only the caller's scheme.
                Android.Net.Uri.Builder callerUriBuilder = new Android.Net.Uri.Builder();
                callerUriBuilder.Scheme(schema);

                Android.Net.Uri.Builder builder = new Android.Net.Uri.Builder();
                builder.Scheme("pax")
                .Authority("service")
                .AppendQueryParameter("callerPackage", applicationName)
                .AppendQueryParameter("uri", callerUriBuilder.Build().ToString());

                return builder;
            }
            catch (EngineException ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create the service builder" + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Failed to create the service builder" + ex.Message);
                throw new EFTException(EFTException.EFTErrorCode.Unsuccessful, "Failed to create the base builder", ex);
            }
        }
        #endregion
        #region Validation
        /// <summary> 
        /// Validates the data from transaction request 
        /// </summary> 
        /// <param name="request">Transaction Request</param> 
        /// <param name="applicationId">Application id</param> 
        /// <param name="schema">schema name from Application id</param> 
        /// <returns>void</returns> 
        private void ValidateData(BaseRequest request, string applicationId, string schema)
        {
            // Checks run in order and the first failure throws; a null request causes a
            // NullReferenceException instead, which the calling method wraps as an
            // UnknownException EFTException.
            if (request.AmountBreakdown == null)
            {
                Logger.Log(LoggingLevel.Error, "Invalid data:AmountBreakdown can't be null");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.AmountBreakdown, "AmountBreakdown can't be null");
            }
            // Rejects both null and "" as the transaction id.
            if (string.IsNullOrEmpty(request.TransactionId))
            {
                Logger.Log(LoggingLevel.Error, "Invalid data: TransactionId can't be null or empty");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TransactionId, "TransactionId can't be null or empty");
            }
            // Application name and schema are then checked the same way as for the service call.
            ValidateData(applicationId, schema);
        }

        /// <summary> 
        /// Validates the data from data required 
        /// </summary> 
        /// <param name="applicationId">Application id</param> 
        /// <param name="schema">schemas name from Application id</param> 
        /// <returns>void</returns> 
        private void ValidateData(string applicationId, string schema)
        {
            // Both values must be non-empty; the application name is checked before the schema.
            if (string.IsNullOrEmpty(applicationId))
            {
                Logger.Log(LoggingLevel.Error, "Invalid data: ApplicationId can't be null or empty");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.ApplicationIdentification, "ApplicationId can't be null or empty");
            }
            if (string.IsNullOrEmpty(schema))
            {
                Logger.Log(LoggingLevel.Error, "Invalid data: Schema can't be null or empty");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.ApplicationIdentification, "Schema can't be null or empty");
            }
        }

        #endregion

       
      /// <summary> 
      /// this method will combine the two responses (queryReponse and jsonObject into one) 
      /// </summary> 
      /// <param name="finalResponse">the query response from SytaRen</param> 
      /// <param name="json">the json response from SytaRen</param> 
      /// <returns>void</returns> 
        private void QueryAndJsonToResponse(ref TransactionResponse finalResponse, JsonPurchaseResponse json)
        {
            // Leaves finalResponse untouched when there is no JSON.
            if (json == null)
            {
                return;
            }
            // The amount is a decimal in minor units, so 1234 / 100 gives 12.34 with no integer
            // truncation.
            finalResponse.AmountBreakdown.TotalAmount = json.amount / 100;
            // The JSON transaction id replaces the one decoded from the URI.
            finalResponse.TransactionId = json.callerTrxId;
            finalResponse.EFTTransactionId = json.stan;
            if (!string.IsNullOrEmpty(json.binOrAbi))
            {
                // Joins the first six digits from binOrAbi with maskedPan from index 6 onward; a
                // maskedPan shorter than six characters, or null, throws and ProcessResponse
                // reports it as Unsuccessful.
                finalResponse.MaskedCardNumber = json.binOrAbi + (json.maskedPan.Substring(6));
            }
            else
            {
                finalResponse.MaskedCardNumber = json.maskedPan;
            }
            finalResponse.TransactionDateTime = json.hostTimeStamp;
            finalResponse.CardIssuer = json.applicationLabel;
            // Replaces any message text collected from the URI with the JSON operation value.
            finalResponse.EftMessage = json.operation;
            finalResponse.TenderType = GetTenderType(json.applicationLabel);
            // The JSON result overrides the URI status, even though GetJson only returns JSON when
            // the URI said approved.
            finalResponse.AuthorizationStatus = GetAuthorizationStatus(json.result);
            // authorizationCode is only consulted for an Unknown status, and only "HOSTOK" gives
            // Success there; any recognised result, Declined and Cancelled included, sets
            // ResultCode to Success.
            if (finalResponse.AuthorizationStatus.Equals(AuthorizationStatus.Unknown))
            {
                finalResponse.ResultCode = GetResultCode(json.authorizationCode);
            }
            else
            {
                finalResponse.ResultCode = ResultCode.Success;
            }
            finalResponse.VerificationMethod = GetVerificationMethod(json.cardInputType);
            // Both receipts are built from the same JSON text; only the merchant copy renames
            // "CUSTOMER COPY" lines, and only the customer copy appends the marker after amount
            // lines.
            finalResponse.CustomerReceipt = CreateReceipt(json.receipt, ReceiptType.Customer);
            finalResponse.MerchantReceipt = CreateReceipt(json.receipt, ReceiptType.Merchant);
            // When the URI gave no usable paymentType, the JSON operation text is tried first.
            if (finalResponse.TransactionType.Equals(TransactionType.Unsupported) || finalResponse == null)
            {
                finalResponse.TransactionType = GetTransactionTypeFromLineValue(json.operation);
            }
            // Last fallback: scan the customer receipt for the first line naming an operation;
            // CreateReceipt never returns null, so the null check always passes.
            if (finalResponse.TransactionType.Equals(TransactionType.Unsupported) && finalResponse.CustomerReceipt != null)
            {
                //this checks the receipt and determines what type of transaction it is
                foreach (ReceiptLine line in finalResponse.CustomerReceipt.Lines)
                {
                    TransactionType res = GetTransactionTypeFromLineValue(line.Line);
                    if (!res.Equals(TransactionType.Unsupported))
                    {
                        finalResponse.TransactionType = res;
                        break;
                    }
                }
            }
        }

        /// <summary> 
        /// this method will create a receipt object 
        /// </summary> 
        /// <param name="jsonReceipt">the receipt in json format</param> 
        /// <param name="type">the receipt type</param> 
        /// <returns>Receipt object</returns> 
        private Receipt CreateReceipt(string jsonReceipt, ReceiptType type)
        {
            // A null receipt string yields a receipt of the requested type with no lines.
            Receipt receipt = new Receipt(type);
            if (jsonReceipt != null)
            {
                // Each newline-separated piece becomes at least one ReceiptLine; empty pieces are
                // kept as empty lines.
                var lines = jsonReceipt.Split('\n');
                //this parses the the text to add to the receipt
                
                foreach (string receiptValue in lines)
                {
                    var value = receiptValue;
                    // A single newline, added as a blank spacer line after amount lines on the
                    // customer copy.
                    string text = string.Empty + '\n';
                    // Lines longer than 25 characters drop to Normal size unless an earlier rule
                    // in the chain matched first.
                    int characterLimit = 25;
                    TextSize textSize = TextSize.Large;
                    TextWeight weight = TextWeight.Regular;

                    // The else-if chain applies only the first matching rule: a 30-character line
                    // containing "AMOUNT" stays Large and bold, and an over-long "CUSTOMER COPY"
                    // line is not renamed on the merchant copy. Keyword checks are case-sensitive.
                    if (value.Contains("PURCHASE") || value.Contains("VOID") || value.Contains("REFUND") || value.Contains("REVERSE"))
                    {
                        weight = TextWeight.Bold;
                    }
                    else if (value.Contains("AMOUNT") || value.Contains("TRANSACTION DECLINED"))
                    {
                        weight = TextWeight.Bold;
                    }
                    else if (receiptValue.Length > characterLimit)
                    {
                        textSize = TextSize.Normal;
                    }
                    else if (receiptValue.Contains("CUSTOMER COPY") && type.Equals(ReceiptType.Merchant))
                    {
                        value = receiptValue.Replace("CUSTOMER", "MERCHANT");
                    }

                    // Tests the unmodified line, so any customer-copy line containing "AMOUNT"
                    // gets the spacer and the copy marker, with the marker in Regular weight and
                    // the line's size.
                    if (type.Equals(ReceiptType.Customer) && receiptValue.Contains("AMOUNT") )
                    {
                        // set these items to the end of the purchase object.
                        receipt.Lines.Add(new ReceiptLine() { Line = value, TextSize = textSize, TextWeight = weight });
                        receipt.Lines.Add(new ReceiptLine() { Line = text, TextSize = textSize, TextWeight = weight });
                        receipt.Lines.Add(new ReceiptLine() { Line = "--- CUSTOMER COPY ---", TextSize = textSize, TextWeight = TextWeight.Regular });
                    }
                    else
                    {
                        receipt.Lines.Add(new ReceiptLine() { Line = value, TextSize = textSize, TextWeight = weight });
                    }

                }
            }
            return receipt;
        }
        
        /// <summary> 
        /// this method creates a block of 24 characters to easily parse the receipt in the event it is too large 
        /// </summary> 
        /// <param name="splitString">string the needs to be parsed</param> 
        /// <param name="lineLength">characters per line for an 80 mm receipt</param> 
        /// <param name="multiply">method parameter for calculations  1 = medium font and 2 = small font</param> 
        /// <returns>string</returns> 
        private string ReceiptLineParser(string[] splitString, int lineLength, int multiply)
        {
            // Joins the pieces into one line and fills the spare width with spaces so the later
            // pieces end up on the right.
            var result = string.Empty;
            var zeros = string.Empty;
            var total = 0;
            List<string> listString = new List<string>();
            foreach (var value in splitString)
            {
                // Pieces that are empty or only whitespace are dropped and do not count towards
                // total.
                if (value.Trim().Length > 0)
                {
                    listString.Add(value);
                    total += value.Length;
                }
            }
            // Spare width; it goes negative when the pieces are longer than lineLength, and
            // PadLeft then throws ArgumentOutOfRangeException.
            var lengthToTrav = lineLength - total ;
            // Uses the count of pieces before blanks were dropped; for example lineLength 24 with
            // "TOTAL" and "12.34" gives total 10, spare 14, multiply 1 becomes 2, and 28 spaces go
            // between them.
            if (lengthToTrav > 5 && splitString.Length <= 2)
            {
                multiply = multiply + 1;
            }

            if (listString.Count == 1)
            {
                result = listString[0];
            }
            else if (listString.Count == 2)
            {
                result = (listString[0]) + zeros.PadLeft(lengthToTrav * multiply) + listString[1];
            }
            else if (listString.Count == 3)
            {
                // With three pieces, three characters are held back from the gap, with a minimum
                // gap factor of 1.
                if (lengthToTrav <= 3)
                {
                    lengthToTrav = 1;
                }
                else
                {
                    lengthToTrav = lengthToTrav - 3;
                }
                // this is for the amount field to align the numbers 
                if (listString[0].Contains("AMOUNT"))
                {
                    // Amount lines keep label and currency together so the number alone is pushed
                    // right.
                    result = listString[0] + " " + listString[1] + zeros.PadLeft(lengthToTrav * multiply) + listString[2];
                }
                else
                {
                    result = (listString[0]) + zeros.PadLeft(lengthToTrav * multiply) + listString[1] + " " + listString[2];
                }

            }
            else if (listString.Count == 4)
            {
                if (lengthToTrav <= 3)
                {
                    lengthToTrav = 1;
                }
                else
                {
                    lengthToTrav = lengthToTrav - 3;
                }
                // Four pieces are laid out as two pairs joined by single spaces, with the gap
                // between the pairs.
                result = (listString[0]) + " " + (listString[1]) + zeros.PadLeft(lengthToTrav * multiply) + listString[2] + " " + listString[3];
            }
            else
            {
                // Zero pieces give an empty string; five or more are joined with single spaces,
                // including a trailing one.
                foreach (var str in listString)
                {
                    result += str + " ";
                }
            }
            return result;
        }
        #region EnumsToStrings
        /// <summary>
        /// Maps only Purchase, Refund and Void to their wire values; any other type is logged and
        /// rejected with an EFTArgumentException.
        /// </summary>
        private string TransactionTypeToString(TransactionType type)
        {
            if (type.Equals(TransactionType.Purchase))
            {
                return "PAYMENT";
            }
            if (type.Equals(TransactionType.Refund))
            {
                return "REFUND";
            }
            if (type.Equals(TransactionType.Void))
            {
                return "REVERSAL";
            }
            Logger.Log(LoggingLevel.Error, "ArgumentException: TransactionType \"" + type.ToString() + "\" is not supported in SytaRen.droid");
            throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TransactionType, "TransactionType \"" + type.ToString() + "\" is not supported in SytaRen.droid");
        }

        /// <summary>
        /// Exact, case-sensitive match; only "MasterCard" is Credit, and every other label, null
        /// included, is Debit.
        /// </summary>
        private TenderType GetTenderType(string applicationLabel)
        {
            if (applicationLabel == "MasterCard")
            {
                return TenderType.CreditCard;
            }
            return TenderType.DebitCard;
        }

        /// <summary>
        /// Exact, case-sensitive match on the result text; "NOT_DEFINED", null and any other value
        /// all give Unknown.
        /// </summary>
        private AuthorizationStatus GetAuthorizationStatus(string resultCode)
        {
            switch (resultCode)
            {
                case "DECLINED":
                    {
                        return AuthorizationStatus.Declined;
                    }
                case "APPROVED":
                    {
                        return AuthorizationStatus.Approved;
                    }
                case "CANCELLED":
                    {
                        return AuthorizationStatus.Cancelled;
                    }
                case "NOT_DEFINED":
                    {
                        return AuthorizationStatus.Unknown;
                    }
                default:
                    {
                        return AuthorizationStatus.Unknown;
                    }
            }
        }

        /// <summary>
        /// Only the exact text "HOSTOK" counts as success.
        /// </summary>
        private ResultCode GetResultCode(string authorizationCode)
        {
            if (authorizationCode == "HOSTOK")
            {
                return ResultCode.Success;
            }
            return ResultCode.GeneralError;
        }

        /// <summary>
        /// Only the "ICC" input type maps to Pin; every other value gives None.
        /// </summary>
        private EFTVerificationMethod GetVerificationMethod(string inputType)
        {
            if (inputType == "ICC")
            {
                return EFTVerificationMethod.Pin;
            }
            return EFTVerificationMethod.None;
        }

        /// <summary>
        /// Case-insensitive substring match tested in a fixed order, so a line with both "PAYMENT"
        /// and "REFUND" yields Purchase; a null value throws.
        /// </summary>
        private TransactionType GetTransactionTypeFromLineValue(string lineValue)
        {
            lineValue = lineValue.ToUpper();
            if (lineValue.Contains("PAYMENT") || lineValue.Contains("PURCHASE"))
            {
                return TransactionType.Purchase;
            }
            else if (lineValue.Contains("REFUND"))
            {
                return TransactionType.Refund;
            }
            else if (lineValue.Contains("REVERSAL") || lineValue.Contains("VOID"))
            {
                return TransactionType.Void;
            }
            return TransactionType.Unsupported;
        }
        #endregion
        #region queryJsonObject

        private JsonPurchaseResponse GetJson(Intent intent, Context context)
        {
            string result = string.Empty;
            try
            {
                // Parses the returned URI again only to read its result status.
                TransactionResponse transactionResponse = ProcessQuery(intent);
                // Only a status outside Cancelled, Declined and Unknown leads on to reading the
                // JSON file.
                if (transactionResponse.AuthorizationStatus == AuthorizationStatus.Cancelled ||
                        transactionResponse.AuthorizationStatus == AuthorizationStatus.Declined ||
                        transactionResponse.AuthorizationStatus == AuthorizationStatus.Unknown)
                {
                    return null;
                }
                else
                {
                    // An intent without extras yields null even when approved, so ProcessResponse
                    // keeps the URI-only values.
                    if (intent.Extras != null)
                    {
                        // The JSON location comes from the "extendedUri" extra; if it is missing,
                        // calling ToString on null throws and is wrapped below.
                        var uri = intent.Extras.GetParcelable("extendedUri");
                        Android.Net.Uri fileUri = Android.Net.Uri.Parse(uri.ToString());
                        // Opens the content read-only through the ContentResolver; the using block
                        // closes the descriptor once the bytes are read.
                        using (ParcelFileDescriptor pfd = context.ContentResolver.OpenFileDescriptor(fileUri, "r"))
                        {
                            Java.IO.FileInputStream fileInputStream = new Java.IO.FileInputStream(pfd.FileDescriptor);
                            // The buffer size comes from Available, and the content is read with a
                            // single Read call.
                            var length = fileInputStream.Available();
                            byte[] content = new byte[length];
                            fileInputStream.Read(content);
                            result = Encoding.Default.GetString(content);
                        }
                   
                        // Content that decodes to an empty string is logged and rejected.
                        if (!string.IsNullOrEmpty(result))
                        {
                            Logger.Log(LoggingLevel.Info, result);
                            return ParseToJson(result);
                        }
                        Logger.Log(LoggingLevel.Error, "Content from PAX is empty");
                        throw new EFTException(EFTException.EFTErrorCode.BrowserActivityFailure, "Content from PAX is empty");
                    }
                }
                return null;
            }
            catch (Exception ex){
                // Every failure in the try, including the empty-content and parse EFTExceptions,
                // comes out as an UnknownException EFTException with the original kept as the
                // inner exception.
                Logger.Log(LoggingLevel.Error, "Could not read file from Pax");
                throw new EFTException(EFTException.EFTErrorCode.UnknownException, "Could not read file from Pax", ex);
            }
        }

        private JsonPurchaseResponse ParseToJson(string json)
        {
            try
            {
                // Json.NET matches JSON property names to JsonPurchaseResponse properties without
                // regard to case; a JSON literal null returns null, which callers treat as no
                // JSON.
                JsonPurchaseResponse purchaseResponse = JsonConvert.DeserializeObject<JsonPurchaseResponse>(json);
                return purchaseResponse;
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevel.Error, "Could not parse json from PAX");
                throw new EFTException(EFTException.EFTErrorCode.BrowserActivityFailure, "Could not parse json from PAX", ex);
            }
        }
        #endregion
        #endregion
    }
}
