//------------------------------------------------------------------------------
// Web service proxy of the warehouse server, in the form a web reference generates
// (SOAP 1.1, document/literal, namespace http://tempuri.org/).
//------------------------------------------------------------------------------
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DrateVex.localhost
{
    [WebServiceBinding(Name = "DrateVexSoap", Namespace = "http://tempuri.org/")]
    public partial class DrateVex : SoapHttpClientProtocol
    {
        /// <summary>
        /// Each method posts a wrapped document-literal request to the SOAP action in its
        /// attribute, with every argument as a child element named after its parameter; the call
        /// blocks until the reply arrives. Login is the only operation here without a token
        /// argument.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/Login", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string Login(string loginInfo)
        {
            // Invoke returns the reply's values as an array, and element 0 is the return value;
            // the cast throws if the reply maps to another type.
            return (string)Invoke("Login", new object[] { loginInfo })[0];
        }

        /// <summary>
        /// The return element is declared base64Binary, so the serializer decodes the reply text
        /// into the byte array before it is returned.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetData", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] GetData(string token, string type, string order)
        {
            return (byte[])Invoke("GetData", new object[] { token, type, order })[0];
        }

        /// <summary>
        /// The data array likewise goes out as a base64Binary element. Invoke matches arguments to
        /// parameters by position, so the object array must keep the signature's order: token,
        /// reference, order, arg1, arg2, data.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/UpdatePickings", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdatePickings(string token, string reference, string order, string arg1, string arg2, [XmlElement(DataType = "base64Binary")] byte[] data)
        {
            return (string)Invoke("UpdatePickings", new object[] { token, reference, order, arg1, arg2, data })[0];
        }

        /// <summary>
        /// qty and n are ints and travel as xsd:int elements, in the same positions as in the
        /// signature.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/PrintLabel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string PrintLabel(string token, string kind, int qty, string order, int n)
        {
            return (string)Invoke("PrintLabel", new object[] { token, kind, qty, order, n })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SetUser", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SetUser(string token, string name)
        {
            return (string)Invoke("SetUser", new object[] { token, name })[0];
        }

        /// <summary>
        /// The xml argument travels as string content, so the serializer escapes its markup rather
        /// than nesting it as child elements.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/PutPallet", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string PutPallet(string token, string xml)
        {
            return (string)Invoke("PutPallet", new object[] { token, xml })[0];
        }

        /// <summary>
        /// Same shape as PutPallet: a token and an XML string sent as escaped text, with the
        /// server's reply string returned.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/UpdateOrderVolumetricInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdateOrderVolumetricInfo(string token, string xml)
        {
            return (string)Invoke("UpdateOrderVolumetricInfo", new object[] { token, xml })[0];
        }

        /// <summary>
        /// AcquireLock and IsLocked share type, order and category; IsLocked adds the int n in
        /// fourth place, so positional order matters when changing either.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/AcquireLock", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string AcquireLock(string token, string type, string order, string category)
        {
            return (string)Invoke("AcquireLock", new object[] { token, type, order, category })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/IsLocked", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string IsLocked(string token, string type, string order, int n, string category)
        {
            return (string)Invoke("IsLocked", new object[] { token, type, order, n, category })[0];
        }

        /// <summary>
        /// The barcode is sent unchanged, and the verdict comes back as the server's reply string.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/ValidBarcode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ValidBarcode(string token, string barcode)
        {
            return (string)Invoke("ValidBarcode", new object[] { token, barcode })[0];
        }
    }
}
