namespace MelveDex.Engine.Plugin.SytaRen.Droid
{
     /// <summary>
     /// this represents a response from SytaRen, this gets appended to the query
     /// </summary>
    internal class JsonPurchaseResponse
    {
        /// <summary>
        /// acquirer ID
        /// </summary>
        public string acquirerID { get; set; }
        /// <summary>
        /// acquirer name
        /// </summary>
        public string acquirerName { get; set; }
        /// <summary>
        /// this is a long decimal value for the transaction
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Application ID
        /// </summary>
        public string applicationID { get; set; }
        /// <summary>
        /// application Label
        /// </summary>
        public string applicationLabel { get; set; }
        /// <summary>
        /// authorization code
        /// </summary>
        public string authorizationCode { get; set; }
        /// <summary>
        /// card input type
        /// </summary>
        public string cardInputType { get; set; }
        /// <summary>
        /// card type
        /// </summary>
        public int cardType { get; set; }
        /// <summary>
        /// dcc amount 
        /// </summary>
        public int dccAmount { get; set; }
        /// <summary>
        /// dcc precision
        /// </summary>
        public int dccPrecision { get; set; }
        /// <summary>
        /// host time stamp 
        /// </summary>
        public string hostTimeStamp { get; set; }
        /// <summary>
        /// masked pan
        /// </summary>
        public string maskedPan { get; set; }
        /// <summary>
        /// action code
        /// </summary>
        public string actionCode { get; set; }
        /// <summary>
        /// caller trx id
        /// </summary>
        public string callerTrxId { get; set; }
        /// <summary>
        /// online id
        /// </summary>
        public string onlineID { get; set; }
        /// <summary>
        /// receipt
        /// </summary>
        public string receipt { get; set; }
        /// <summary>
        /// stan
        /// </summary>
        public string stan { get; set; }
        /// <summary>
        /// appl name
        /// </summary>
        public string applName { get; set; }
        /// <summary>
        /// message
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// operation
        /// </summary>
        public string operation { get; set; }
        /// <summary>
        /// operation type
        /// </summary>
        public string operationType { get; set; }
        /// <summary>
        /// result
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// this is the first six digits of the card number
        /// </summary>
        public string binOrAbi { get; set; }
        /// <summary>
        /// card holder name
        /// </summary>
        public string cardholderName { get; set; }
    }
}
