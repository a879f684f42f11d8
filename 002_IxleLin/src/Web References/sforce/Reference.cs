//------------------------------------------------------------------------------
// The sforce web reference: a SOAP client for Salesforce's enterprise WSDL, in the form that
// wsdl.exe writes, with only the operations and types that IxleLin uses.
//------------------------------------------------------------------------------

namespace IxleLin.sforce {
    using System.Configuration;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SoapBinding", Namespace="urn:enterprise.soap.sforce.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(sObject))]
    public partial class SforceService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Sent as a SOAP header by every method marked with it, which is all of them except login;
        /// it must hold the sessionId from LoginResult before those calls.
        /// </summary>
        public SessionHeader SessionHeaderValue;

        /// <summary>
        /// Sent only with query and queryMore, to ask for a batch size.
        /// </summary>
        public QueryOptions QueryOptionsValue;

        public SforceService() {
            // The endpoint comes from App.config; after login, calls still go here unless a caller
            // sets Url, for example to LoginResult.serverUrl.
            this.Url = ConfigurationManager.AppSettings["IxleLin_sforce_SforceService"];
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public LoginResult login(string username, string password) {
            // Invoke wraps the arguments in order in a login element, and results[0] is the
            // reply's result element read as LoginResult; a SOAP fault from the server surfaces as
            // SoapException.
            object[] results = this.Invoke("login", new object[] {
                        username,
                        password});
            return ((LoginResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public SaveResult[] create([System.Xml.Serialization.XmlElementAttribute("sObjects")] sObject[] sObjects) {
            // Each array item becomes its own sObjects element, with its concrete type written as
            // xsi:type through the XmlInclude list on sObject; the reply has one SaveResult per
            // object, in the same order.
            object[] results = this.Invoke("create", new object[] {
                        sObjects});
            return ((SaveResult[])(results[0]));
        }

        /// <summary>
        /// Returns the first batch of matching records; when done is false, queryLocator feeds
        /// queryMore for the rest.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("QueryOptionsValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public QueryResult query(string queryString) {
            object[] results = this.Invoke("query", new object[] {
                        queryString});
            return ((QueryResult)(results[0]));
        }

        /// <summary>
        /// Takes the queryLocator of the previous QueryResult; repeating until done is true reads
        /// all rows.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("QueryOptionsValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public QueryResult queryMore(string queryLocator) {
            object[] results = this.Invoke("queryMore", new object[] {
                        queryLocator});
            return ((QueryResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void logout() {
            // Ends the session named in SessionHeaderValue; nothing comes back.
            this.Invoke("logout", new object[0]);
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public DescribeGlobalResult describeGlobal() {
            // The reply lists, by name, the object types visible to the session.
            object[] results = this.Invoke("describeGlobal", new object[0]);
            return ((DescribeGlobalResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:enterprise.soap.sforce.com", ResponseNamespace="urn:enterprise.soap.sforce.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public LeadConvertResult[] convertLead([System.Xml.Serialization.XmlElementAttribute("leadConverts")] LeadConvert[] leadConverts) {
            // One LeadConvertResult comes back for each LeadConvert, in the same order.
            object[] results = this.Invoke("convertLead", new object[] {
                        leadConverts});
            return ((LeadConvertResult[])(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:enterprise.soap.sforce.com", IsNullable=false)]
    public partial class SessionHeader : System.Web.Services.Protocols.SoapHeader {
        /// <summary>
        /// The session ID from LoginResult.sessionId.
        /// </summary>
        public string sessionId;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:enterprise.soap.sforce.com", IsNullable=false)]
    public partial class QueryOptions : System.Web.Services.Protocols.SoapHeader {
        /// <summary>
        /// XmlSerializer writes batchSize only when batchSizeSpecified is true, and XmlIgnore keeps
        /// the flag itself out of the XML, so setting batchSize alone sends nothing.
        /// </summary>
        public int batchSize;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool batchSizeSpecified;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class LoginResult {
        /// <summary>
        /// When true, the password must be changed before the session can do other work.
        /// </summary>
        public bool passwordExpired;
        public string serverUrl;
        /// <summary>
        /// Copied into SessionHeaderValue.sessionId to authorise the later calls.
        /// </summary>
        public string sessionId;
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Lead))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Contact))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sobject.enterprise.soap.sforce.com")]
    public partial class sObject {
        /// <summary>
        /// Null on objects built for create; set on records read back from a query that selects Id.
        /// </summary>
        public string Id;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sobject.enterprise.soap.sforce.com")]
    public partial class Account : sObject {
        /// <summary>
        /// String fields left null are not written by XmlSerializer, so create sends only the
        /// fields that were set.
        /// </summary>
        public string BillingCity;
        public string BillingPostalCode;
        public string BillingState;
        public string BillingStreet;
        public string Fax;
        public string Name;
        public string Phone;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sobject.enterprise.soap.sforce.com")]
    public partial class Contact : sObject {
        /// <summary>
        /// Holds the Id of the Account the contact belongs to; null leaves the contact without one.
        /// </summary>
        public string AccountId;
        public string Department;
        public string Description;
        public string Email;
        public string Fax;
        public string FirstName;
        public string HomePhone;
        public string LastName;
        public string MailingCity;
        public string MailingPostalCode;
        public string MailingState;
        public string MailingStreet;
        public string MobilePhone;
        public string Phone;
        public string Title;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:sobject.enterprise.soap.sforce.com")]
    public partial class Lead : sObject {
        /// <summary>
        /// Lead has flat address fields (Street, City, State, PostalCode), where Contact has
        /// Mailing ones and Account has Billing ones.
        /// </summary>
        public string City;
        public string Company;
        public string Description;
        public string Email;
        public string Fax;
        public string FirstName;
        public string LastName;
        public string MobilePhone;
        public string Phone;
        public string PostalCode;
        public string State;
        public string Street;
        public string Title;
        public string Website;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class SaveResult {
        [System.Xml.Serialization.XmlElementAttribute("errors")]
        public Error[] errors;
        /// <summary>
        /// The new record's Id when success is true.
        /// </summary>
        public string id;
        /// <summary>
        /// When false, errors holds a message and statusCode for each reason the record was
        /// refused.
        /// </summary>
        public bool success;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class Error {
        /// <summary>
        /// statusCode is the service's error code name and message its text.
        /// </summary>
        public string message;
        public string statusCode;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class QueryResult {
        /// <summary>
        /// True when records holds the last batch.
        /// </summary>
        public bool done;
        public string queryLocator;
        /// <summary>
        /// Elements are read as the sObject subclass named by their xsi:type, so each record is
        /// cast to Lead, Contact or Account.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("records")]
        public sObject[] records;
        /// <summary>
        /// The total number of matching rows, which can exceed records.Length when done is false.
        /// </summary>
        public int size;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class DescribeGlobalResult {
        /// <summary>
        /// One entry per object type; only its name is read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sobjects")]
        public DescribeGlobalSObjectResult[] sobjects;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class DescribeGlobalSObjectResult {
        public string name;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class LeadConvert {
        /// <summary>
        /// leadId names the lead to convert; accountId and contactId, when set, merge it into
        /// existing records instead of creating new ones.
        /// </summary>
        public string accountId;
        public string contactId;
        public string convertedStatus;
        /// <summary>
        /// These bools have no Specified flag, so false is always sent; with doNotCreateOpportunity
        /// false the conversion also creates an opportunity.
        /// </summary>
        public bool doNotCreateOpportunity;
        public string leadId;
        public string opportunityName;
        public bool overwriteLeadSource;
        public bool sendNotificationEmail;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:enterprise.soap.sforce.com")]
    public partial class LeadConvertResult {
        /// <summary>
        /// Ids of the account and contact the lead became, set when success is true.
        /// </summary>
        public string accountId;
        public string contactId;
        [System.Xml.Serialization.XmlElementAttribute("errors")]
        public Error[] errors;
        public string leadId;
        public bool success;
    }
}
