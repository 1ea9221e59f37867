/*
 * Prepares a generated SOAP client proxy for talking to a managed host. SOAPServiceInit is the
 * entry point: it builds the endpoint URL first, then attaches Digest or Negotiate credentials
 * keyed on that URL, optionally attaches client certificates for TLS, and finally sets the
 * timeout. The Negotiate path also records a Kerberos target name for the URL in the process-wide
 * AuthenticationManager dictionary, which every request the process makes to that URL shares.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using Intel.Manageability;
using Intel.Manageability.Impl;

namespace HLAPI.General
{
	/// <summary>
	/// SOAPConnection class. 
	/// </summary>
	class SOAPConnection
	{
		//Object Identifier for certificate attributes
		private const string OID_LOCAL = "2.16.840.1.113741.1.2.2";
		private const string OID_REMOTE = "2.16.840.1.113741.1.2.1";

        /// <summary>
        /// The URL is set before the credential steps because both key their CredentialCache entry
        /// on service.Url; changing the URL afterwards would leave the credentials registered for
        /// the old address. Any AuthMethod other than Digest takes the Negotiate path.
        /// </summary>
        internal static void SOAPServiceInit(SoapHttpClientProtocol service, ConnectionInfoEX _Connection)
        {
            setServiceURL(ref service, _Connection);

            if (_Connection.Auth == ConnectionInfoEX.AuthMethod.Digest)
            {
                setDigest(ref service, _Connection);
            }   
            else //default: AUTH_Kerberos
            {
                setKerberos(ref service, _Connection);
            }

            if (_Connection.Secure)
            {
                setTLS(ref service, _Connection);
            }
			// Default time for WWS operations is 80 seconds
			service.Timeout = 80000;
        }
        
        private static void setKerberos(ref SoapHttpClientProtocol service, ConnectionInfoEX _Connection)
        {
            CredentialCache cCache = new CredentialCache();


            // Runs before the credential checks, so the target name is registered even when one of
            // the ArgumentExceptions below is then thrown.
            setupAuthManager(ref _Connection, new Uri(service.Url));

            // If both name and password are empty, the process's default network credentials are
            // used. A name without a password, or a password without a name, is rejected.
            if ((_Connection.Password == null) || (_Connection.Password.Length == 0))
            {
                if ((_Connection.UserName == null) || (_Connection.UserName.Length == 0))
                {
                    cCache.Add(new Uri(service.Url), "Negotiate", CredentialCache.DefaultNetworkCredentials);
                }
                else
                {
                    throw new ArgumentException("Missing argument for user credentials: password.");
                }
            }
            else
            {
                if ((_Connection.UserName == null) || (_Connection.UserName.Length == 0))
                {
                    throw new ArgumentException("Missing argument for user credentials: userName.");
                }

                // parse username if present, to separate the domain
                int firstSlash = _Connection.UserName.IndexOf("\\");
                // A name like CORP\admin splits into user admin and domain CORP. A backslash at
                // index 0 fails the > 0 test, so the whole string, backslash included, is used as
                // the user name.
                if (firstSlash > 0)
                {
                    string userSubstr = _Connection.UserName.Substring(firstSlash + 1);
                    string domainSubstr = _Connection.UserName.Substring(0, firstSlash);
                    cCache.Add(new Uri(service.Url), "Negotiate", new NetworkCredential(userSubstr, _Connection.Password, domainSubstr));
                }
                else
                {                                        
                    cCache.Add(new Uri(service.Url), "Negotiate", new NetworkCredential(_Connection.UserName, _Connection.Password));
                }
            }
            service.Credentials = cCache;
        }

        private static void setDigest(ref SoapHttpClientProtocol service, ConnectionInfoEX _Connection)
        {
            CredentialCache cCache = new CredentialCache();

            cCache.Add(new Uri(service.Url), "Digest", new NetworkCredential(_Connection.UserName, _Connection.Password));
            service.Credentials = cCache;            
        }
        
        private static void setServiceURL(ref SoapHttpClientProtocol service, ConnectionInfo _Connection)
        {
            Type type = service.GetType();
            UriBuilder URL = new UriBuilder((_Connection.Secure) ? "https" : "http", _Connection.Host, (_Connection.Secure) ? 16993 : 16992, type.Name.ToString());

            service.Url = URL.ToString();
        }

        private static void setServiceURL(ref SoapHttpClientProtocol service, ConnectionInfoEX _Connection)
        {
            Type type = service.GetType();
            UriBuilder URL;
            if (_Connection.Forwarder == null)
            {
                URL = new UriBuilder((_Connection.Secure) ? "https" : "http", _Connection.Host, (_Connection.Secure) ? 16993 : 16992, type.Name.ToString());
            }
            else
            {
                URL = new UriBuilder((_Connection.Secure) ? "https" : "http", _Connection.Forwarder.Value.Host, _Connection.Forwarder.Value.MainPort, type.Name.ToString());
            }
            
            service.Url = URL.ToString();
        }
        
        /// <summary>
        /// Builds the target name Negotiate will request for this URL. An IP-literal host is
        /// resolved by reverse DNS, and an empty result throws; otherwise _Connection.Host is used
        /// rather than uri.Host, and the two differ when a forwarder is set. The port in the name
        /// follows the scheme, not the forwarder's port. Only the first registration for an
        /// absolute URI is kept.
        /// </summary>
        private static void setupAuthManager(ref ConnectionInfoEX _Connection, Uri uri)
        {
            string fQDNhost;

            IPAddress ip;
            if (IPAddress.TryParse(uri.Host, out ip))
            {
                IPHostEntry iphost = Dns.GetHostEntry(ip);
                fQDNhost = iphost.HostName;

                if (fQDNhost == null || fQDNhost.Length == 0)
                {
                    throw new ArgumentException("Missing argument: host name.");
                }
            }
            else
            {
                fQDNhost = _Connection.Host;
            }

            if (!AuthenticationManager.CustomTargetNameDictionary.ContainsKey(uri.AbsoluteUri))
            {
                string targetName;

                // kerberos             
                if (uri.AbsoluteUri.StartsWith("https", StringComparison.CurrentCultureIgnoreCase))
                {
                    targetName = "HTTP/" + fQDNhost + ":16993";
                }
                else
                {
                    targetName = "HTTP/" + fQDNhost + ":16992";
                }

                AuthenticationManager.CustomTargetNameDictionary.Add(uri.AbsoluteUri, targetName);
            }
        }

        /// <summary>
        /// Runs only for secure connections. A null or empty Certificate adds nothing; otherwise
        /// every certificate the store lookup returns is attached, and an empty result throws
        /// ArgumentException.
        /// </summary>
        private static void setTLS(ref SoapHttpClientProtocol service, ConnectionInfoEX _Connection)
        {
            if (_Connection.Certificate != null && _Connection.Certificate.Length > 0)
            {
                X509CertificateCollection certName = CertificateOperations.getCertFromStore(_Connection.Certificate);                
                if (certName.Count == 0) throw new ArgumentException("Can not find appropriate certificate in certificate store");
                
                service.ClientCertificates.AddRange(certName);
            }
        }      
	}
}
