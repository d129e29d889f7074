using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;
using NormeTra.UaServer;
using NormeTra.UaSchema;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Implements the generated interface IServerManager.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods
    {
		#region IServerConfigurationMethods

        /// <summary>
        /// Begins the process of creating a sigining request for an existing application instance certificate.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="model">The model passed to the generated methods.</param>
        /// <param name="certificateGroupId">The certificate group id that specify which certificate to use.</param>
        /// <param name="certificateTypeId">The certificate type id that specify which certificate to update.</param>
        /// <param name="subjectName">The distiguished name to use in the subject name. Not specified fields are taken from the current certificate.</param>
        /// <param name="regeneratePrivateKey">if set to <c>true</c> the a new private key must be created.</param>
        /// <param name="nonce">A random value that must be embedded in the request which protects the CSR from tampering.</param>
        /// <param name="certificateRequest">The certificate request.</param>
        /// <returns>A status code indicating the result of the operation.</returns>
        public virtual StatusCode CreateSigningRequest(
            RequestContext context,
            ServerConfigurationModel model,
            NodeId certificateGroupId,
            NodeId certificateTypeId,
            string subjectName,
            bool regeneratePrivateKey,
            byte[] nonce,
            out byte[] certificateRequest)
        {
            // set default value.
            certificateRequest = null;

            try
            {
			    // verify arguments.
                if (!HasAdminAccess(context))
                {
                    // The access check comes first, so a denied caller never reaches the
                    // certificate stores and gets a null request.
                    return StatusCodes.BadUserAccessDenied;
                }

                // must have a certificate group.
                if (NodeId.IsNull(certificateGroupId))
                {
                    // A null group id selects the default application group, so clients may omit
                    // it.
                    certificateGroupId = ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup;
                }

                // find the certificate group specified by the client.
                CertificateGroupModel certificateGroup = null;
                CertificateGroup.CertificateType certificateType = null;

                // This resolves both the group and the type. An unknown group or type comes back
                // as a bad status, and nothing is created.
                StatusCode error = GetCertificateGroup(
                    certificateGroupId,
                    certificateTypeId,
                    out certificateGroup,
                    out certificateType);

                if (error.IsBad())
                {
                    return error;
                }

                // check if the private key needs to be recreated.
                m_newCertificate = null;

                ICertificate certificate = null;

                // The existing certificate is looked up by the configured subject name and
                // thumbprint. The store is disposed at the end of this block.
                using (ICertificateStore store = SecurityUtils.CreateStore(context.SecurityProvider, certificateType.StorePath, false, false))
                {
                    // check for certificate.
                    certificate = store.Find(
                        certificateType.SubjectName,
                        certificateType.Thumbprint,
                        true,
                        null);

                    // create a new certificate if no signature is available or if the private key must be recreated.
                    if (certificate == null || regeneratePrivateKey)
                    {
                        // use the subject name provided by the client.
                        if (String.IsNullOrEmpty(subjectName))
                        {
                            // The subject name falls back in this order: the client's value, then
                            // the configured subject of the certificate type, then the subject of
                            // the current certificate if one was found. If all three are empty,
                            // the empty name is passed on to the factory.
                            subjectName = certificateType.SubjectName;

                            if (String.IsNullOrEmpty(subjectName) && certificate != null)
                            {
                                subjectName = certificate.SubjectName;
                            }
                        }

                        // create new certificate.
                        CreateCertificateSettings settings = new CreateCertificateSettings()
                        {
                            ApplicationUri = Application.ApplicationUri,
                            SubjectName = subjectName,
                            DomainNames = certificateType.Domains,
                            KeySize = SecurityUtils.GetPublicKeySize(certificateType.PublicKeyAlgorithm),
                            HashSizeInBits = SecurityUtils.GetHashSize(certificateType.HashAlgorithm),
                            LifetimeInMonths = 1
                        };

                        // workaround the issue when the ISE cert not been created yet.
                        string trustedStoreLocation = FilePathUtils.GetAbsoluteDirectoryPath(certificateGroup.Group.TrustedStoreLocation, new FilePathSettings() { SuppressExceptions = true });

                        using (ICertificateFactory factory = SecurityProvider.CreateCertificateFactory())
                        {
                            // The new certificate is kept in m_newCertificate so it stays
                            // available after this call. The field is cleared only after the
                            // access check and the group lookup pass, so a denied call or a failed
                            // lookup leaves the previous value in place.
                            m_newCertificate = certificate = factory.CreateCertificate(trustedStoreLocation + "\\temporary", settings);
                        }

                        // delete the certificatea, typically untrusted that was created in default certificate store 
                        // when the server calls factory.CreateCertificate. The certificate will added later 
                        // to the correct certificate group when the call completes.
                        // If the certificate already exist and the private key need to be updated
                        // the certificate will be added to the group by the client
                        using (ICertificateStore temporaryStore = SecurityUtils.CreateStore(context.SecurityProvider, m_newCertificate.StorePath, false, false))
                        {
                            // The entry the factory wrote under the "temporary" folder of the
                            // trusted store location is removed right away, so it does not remain
                            // in that store. The certificate object is still held in certificate
                            // and m_newCertificate and is used below to build the request.
                            temporaryStore.Remove(m_newCertificate.Thumbprint);
                        }
                    }
                }

                // create certificate key pair.
                // reserialize the private key to ensure the type is correct. Some providers like .NET don't accept
                // a different key type than the original certificate has.
                CertificateKeyPair pair = new CertificateKeyPair()
                {
                    Certificate = certificate,
                    PrivateKey = certificate.InternalCertificate.Export(X509ContentType.Pfx),
                    PrivateKeyFormat = "PFX"
                };

                // create a csr request.
                CreateRequestSettings request = new CreateRequestSettings()
                {
                    ApplicationUri = certificate.ApplicationUri,
                    DomainNames = new List<string>(certificate.DomainNames),
                    HashSizeInBits = SecurityUtils.GetHashSize(certificateType.HashAlgorithm),
                    LifetimeInMonths = 1
                };

                // sign request.
                using (ICertificateFactory factory = SecurityProvider.CreateCertificateFactory())
                {
                    // The request is built from either the existing certificate or the newly
                    // created one, whichever was chosen above. The hash size comes from the
                    // certificate type.
                    certificateRequest = factory.CreateCertificateRequest(pair, request);
                }
            }
            catch (Exception e)
            {
                // Any exception from store access, certificate creation or request signing is
                // turned into a status code instead of propagating. certificateRequest stays null,
                // because it is only assigned as the last step.
                return new StatusCode(e);
            }

			// Good is returned only after the request bytes have been assigned.
			return StatusCodes.Good;
		}
        #endregion 

		#region ICertificateGroupMethods
        /// <summary>
        /// Returns a list of rejected certificates.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="model">The model passed to the generated methods.</param>
        /// <param name="certificates">The certificates.</param>
        /// <returns>
        /// A status code indicating the result of the operation.
        /// </returns>
        public virtual StatusCode GetRejectedList(
            RequestContext context,
            ServerConfigurationModel model,
            out byte[][] certificates)
        {
            // set default value.
            certificates = null;

			// verify arguments.
            if (!HasAdminAccess(context))
            {
                // On denial the output stays null, while an allowed call always returns an array,
                // possibly an empty one.
                return StatusCodes.BadUserAccessDenied;
            }

            // add the raw data of all certificates.            
            List<byte[]> rejected = new List<byte[]>();

            // With no rejected store configured, the result is an empty array.
            if (Application.RejectedStore != null)
            {
                foreach (ICertificate certificate in Application.RejectedStore)
                {
                    rejected.Add(certificate.GetRawData(false));
                }
            }

            // update output parameter.
            certificates = rejected.ToArray();
            return StatusCodes.Good;
        }

        /// <summary>
        /// A notification that a trust list has been written.
        /// </summary>
        /// <param name="sender">The sender of the notification.</param>
        /// <param name="e">The <see cref="NormeTra.UaServer.WriteTrustListEventArgs"/> instance containing the event data.</param>
        protected virtual void OnTrustListWrite(object sender, WriteTrustListEventArgs e)
        {
            // A missing trust list is reported as a null argument as well, since nothing can be
            // written without it.
            if (e == null || e.TrustList == null)
            {
                throw new ArgumentNullException("e");
            }

			// verify arguments.
            if (!HasAdminAccess(e.Context))
            {
                e.StatusCode = StatusCodes.BadUserAccessDenied;
                return;
            }
            
            // The sender must be a TrustListModel whose UserData is a CertificateGroupModel, or
            // the cast throws. The stores written below are the ones configured on this group.
            CertificateGroupModel certificateGroup = (CertificateGroupModel)((TrustListModel)sender).UserData;

            // parse new certificates.
            List<ICertificate> trustedCertificates = new List<ICertificate>();
            List<ICertificateRevocationList> trustedCrls = new List<ICertificateRevocationList>();

            List<ICertificate> issuerCertificates = new List<ICertificate>();
            List<ICertificateRevocationList> issuerCrls = new List<ICertificateRevocationList>();

            // verify the certificates if specified.
            if ((e.TrustList.SpecifiedLists & 0x01) != 0 && e.TrustList.TrustedCertificates != null)
            {
                // All four lists are parsed into local lists before any store is opened. A single
                // unreadable entry therefore ends the call with BadDecodingError and leaves every
                // store as it was.
                for (int ii = 0; ii < e.TrustList.TrustedCertificates.Count; ii++)
                {
                    try
                    {
                        ICertificate newCertificate = SecurityUtils.LoadCertificate(e.TrustList.TrustedCertificates[ii], false);

                        // Entries that load but have no thumbprint are dropped without an error.
                        if (!String.IsNullOrEmpty(newCertificate.Thumbprint))
                        {
                            trustedCertificates.Add(newCertificate);
                        }
                    }
                    catch (Exception ex)
                    {
                        e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "Could not parse X509 certificate (TrustedCertificates[{0}]). {1}", ii, ex.Message);
                        return;
                    }
                }
            }

            // verify the crls if specified.
            if ((e.TrustList.SpecifiedLists & 0x02) != 0 && e.TrustList.TrustedCrls != null)
            {
                for (int ii = 0; ii < e.TrustList.TrustedCrls.Count; ii++)
                {
                    try
                    {
                        // Trusted CRLs are also parsed through the application's issuer store. The
                        // result is written to the group's trusted store further down.
                        ICertificateRevocationList newCrl = this.Application.IssuerStore.ParseCRL(e.TrustList.TrustedCrls[ii]);

                        // CRLs without an issuer name are dropped without an error.
                        if (newCrl.IssuerName != null)
                        {
                            trustedCrls.Add(newCrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "Could not parse X509 CRL (TrustedCrls[{0}]). {1}", ii, ex.Message);
                        return;
                    }
                }
            }

            // verify the trusted issuer certificates if specified.
            if ((e.TrustList.SpecifiedLists & 0x04) != 0 && e.TrustList.IssuerCertificates != null)
            {
                // Issuer lists need an issuer store that is distinct from the trusted store. The
                // paths are compared ignoring case, so "C:\Pki\Trusted" and "c:\pki\trusted" count
                // as the same store. Failing this check fails the whole write, including trusted
                // lists already parsed.
                if (this.Application.IssuerStore == null || String.Compare(this.Application.IssuerStore.StorePath, this.Application.TrustedStore.StorePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "The application does not have a seperate issuer store defined.");
                    return;
                }

                for (int ii = 0; ii < e.TrustList.IssuerCertificates.Count; ii++)
                {
                    try
                    {
                        ICertificate newCertificate = SecurityUtils.LoadCertificate(e.TrustList.IssuerCertificates[ii], false);

                        if (!String.IsNullOrEmpty(newCertificate.Thumbprint))
                        {
                            issuerCertificates.Add(newCertificate);
                        }
                    }
                    catch (Exception ex)
                    {
                        e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "Could not parse X509 certificate (IssuerCertificates[{0}]). {1}", ii, ex.Message);
                        return;
                    }
                }
            }

            // verify the trusted crls if specified.
            if ((e.TrustList.SpecifiedLists & 0x08) != 0 && e.TrustList.IssuerCrls != null)
            {
                // This is the same check as for issuer certificates. An issuer CRL list on its own
                // is also rejected when there is no separate issuer store.
                if (this.Application.IssuerStore == null || String.Compare(this.Application.IssuerStore.StorePath, this.Application.TrustedStore.StorePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "The application does not have a seperate issuer store defined.");
                    return;
                }

                for (int ii = 0; ii < e.TrustList.IssuerCrls.Count; ii++)
                {
                    try
                    {
                        ICertificateRevocationList newCrl = this.Application.IssuerStore.ParseCRL(e.TrustList.IssuerCrls[ii]);

                        if (newCrl.IssuerName != null)
                        {
                            issuerCrls.Add(newCrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        e.StatusCode = new StatusCode(StatusCodes.BadDecodingError, "Could not parse X509 CRL (IssuerCrls[{0}]). {1}", ii, ex.Message);
                        return;
                    }
                }
            }

            // update the trusted store.
            if (certificateGroup.Group.TrustedStoreLocation != null)
            {
                // A group without a trusted store location skips this part, and the call still
                // reports Good.
                using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.TrustedStoreLocation, false, false))
                {
                    // Bit 0x01 replaces the whole trusted certificate set. Every existing
                    // certificate is removed first, so writing this bit with an empty list clears
                    // the store. Lists whose bit is clear are left untouched; for example,
                    // SpecifiedLists 0x05 rewrites trusted and issuer certificates but keeps both
                    // CRL sets.
                    if ((e.TrustList.SpecifiedLists & 0x01) != 0)
                    {
                        List<ICertificate> originalCertificates = new List<ICertificate>();

                        // The current contents are copied into a list first, so that removals do
                        // not happen while the store itself is being enumerated.
                        foreach (ICertificate certificate in store)
                        {
                            originalCertificates.Add(certificate);
                        }

                        // remove the existing certificates. 
                        foreach (ICertificate certificate in originalCertificates)
                        {
                            store.Remove(certificate.Thumbprint);
                        }

                        // save the new certificates.						
                        foreach (ICertificate certificate in trustedCertificates)
                        {
                            // The store was just emptied, so a match here can only come from the
                            // same thumbprint appearing earlier in the new list. Later duplicates
                            // are skipped.
                            if (store.Find(certificate.Thumbprint, false) != null)
                            {
                                continue;
                            }

                            store.Add(certificate, false, false, null);
                        }
                    }
                    
                    if ((e.TrustList.SpecifiedLists & 0x02) != 0)
                    {
                        // Trusted CRLs are written only when bit 0x02 is set. An empty list with
                        // the bit set still reaches the store call.
                        store.AddCRLs(trustedCrls, true);
                    }
                }
            }

            // update the issuers store.
            if (certificateGroup.Group.IssuersStoreLocation != null)
            {
                using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.IssuersStoreLocation, false, false))
                {
                    // The same replace-all rule as for the trusted store applies here, to issuer
                    // certificates under bit 0x04.
                    if ((e.TrustList.SpecifiedLists & 0x04) != 0)
                    {
                        List<ICertificate> originalCertificates = new List<ICertificate>();

                        foreach (ICertificate certificate in store)
                        {
                            originalCertificates.Add(certificate);
                        }

                        // remove the existing certificates. 
                        foreach (ICertificate certificate in originalCertificates)
                        {
                            store.Remove(certificate.Thumbprint);
                        }

                        // save the new certificates.						
                        foreach (ICertificate certificate in issuerCertificates)
                        {
                            if (store.Find(certificate.Thumbprint, false) != null)
                            {
                                continue;
                            }

                            store.Add(certificate, false, false, null);
                        }
                    }
                    
                    if ((e.TrustList.SpecifiedLists & 0x08) != 0)
                    {                    
                        // Issuer CRLs are written only when bit 0x08 is set.
                        store.AddCRLs(issuerCrls, true);
                    }
                }
            }
            
            // Success means every requested list was parsed and each configured store was updated.
            // No restart is requested.
            e.StatusCode = StatusCodes.Good;
            e.RestartRequired = false;
        }        

		/// <summary>
		/// A notification that the trust list is being read.
		/// </summary>
		/// <param name="sender">The sender of the notification.</param>
		/// <param name="e">The <see cref="NormeTra.UaServer.ReadTrustListEventArgs"/> instance containing the event data.</param>
		protected virtual void OnTrustListRead(object sender, ReadTrustListEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			// verify arguments.
            if (!HasAdminAccess(e.Context))
            {
                e.StatusCode = StatusCodes.BadUserAccessDenied;
                return;
            }

            // find the configuration for the node.
            CertificateGroupModel certificateGroup = (CertificateGroupModel)((TrustListModel)sender).UserData;

            // initialize the trust list.
            TrustListDataType trustList = new TrustListDataType();
            // The mask is echoed as requested, even when a store location is missing and the
            // matching lists stay empty.
            trustList.SpecifiedLists = (uint)e.Masks;

            // build a list of trusted certificates.
            if (certificateGroup.Group.TrustedStoreLocation != null)
            {
                using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.TrustedStoreLocation, false, false))
                {
                    // The mask bits match the write side: 0x01 trusted certificates, 0x02 trusted
                    // CRLs, 0x04 issuer certificates, 0x08 issuer CRLs. For example, Masks 0x03
                    // returns only the trusted store's certificates and CRLs.
                    if (((int)e.Masks & 0x01) != 0)
                    {
                        foreach (ICertificate certificate in store)
                        {
                            trustList.TrustedCertificates.Add(certificate.GetRawData(false));
                        }
                    }

                    if (((int)e.Masks & 0x02) != 0)
                    {
                        foreach (ICertificateRevocationList crl in store.GetCRLs(null))
                        {
                            trustList.TrustedCrls.Add(crl.RawData);
                        }
                    }
                }
            }

            // build a list of issuer certificates.
            if (certificateGroup.Group.IssuersStoreLocation != null)
            {
                using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.IssuersStoreLocation, false, false))
                {
                    if (((int)e.Masks & 0x04) != 0)
                    {
                        foreach (ICertificate certificate in store)
                        {
                            trustList.IssuerCertificates.Add(certificate.GetRawData(false));
                        }
                    }

                    if (((int)e.Masks & 0x08) != 0)
                    {
                        foreach (ICertificateRevocationList crl in store.GetCRLs(null))
                        {
                            trustList.IssuerCrls.Add(crl.RawData);
                        }
                    }
                }
            }

            // return the trust list.
            e.StatusCode = StatusCodes.Good;
            // The trust list is replaced only on success. A denied read leaves e.TrustList
            // unchanged.
            e.TrustList = trustList;
		}

        /// <summary>
        /// A notification that the certificate has been added to the certificate group.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NormeTra.UaServer.CertificateAddedEventArgs"/> instance containing the event data.</param>
        public virtual void OnTrustListAddCertificate(object sender, CertificateAddedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

			// verify arguments.
            if (!HasAdminAccess(e.Context))
            {
                e.StatusCode = StatusCodes.BadUserAccessDenied;
                return;
            }

            // copy certificate to the TrustedCertificates or IssuerCertificates store if it wasn't duplicate.
            CertificateGroupModel certificateGroup = (CertificateGroupModel)((TrustListModel)sender).UserData;

            // IsTrusted selects the store: true adds to the trusted store, false to the issuers
            // store.
            if (e.IsTrusted)
            {
                // With no store location configured, the certificate is not added anywhere and
                // this method does not set e.StatusCode.
                if (certificateGroup.Group.TrustedStoreLocation != null)
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.TrustedStoreLocation, false, false))
                    {
                        store.Add(e.Certificate, true, false, null);
                        // Once trusted, the certificate is taken out of the application's rejected
                        // store, so GetRejectedList no longer reports it. The issuer branch leaves
                        // the rejected store unchanged.
                        if (this.Application.RejectedStore != null)
                        {
                            this.Application.RejectedStore.Remove(e.Certificate.Thumbprint);
                        }
                    }
                }
            }
            else
            {
                if (certificateGroup.Group.IssuersStoreLocation != null)
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.IssuersStoreLocation, false, false))
                    {
                        store.Add(e.Certificate, true, false, null);
                    }
                }
            }
        }

        /// <summary>
		/// A notification that the certificate has been remove from the certificate group.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="NormeTra.UaServer.RemoveCertificateEventArgs"/> instance containing the event data.</param>
        public virtual void OnTrustListRemoveCertificate(object sender, RemoveCertificateEventArgs e)
        {
			// verify arguments.
            if (!HasAdminAccess(e.Context))
            {
                e.StatusCode = StatusCodes.BadUserAccessDenied;
                return;
            }

            // remove certificate from the TrustedCertificates or IssuerCertificates store.
            CertificateGroupModel certificateGroup = (CertificateGroupModel)((TrustListModel)sender).UserData;

            if (e.IsTrusted)
            {
                if (certificateGroup.Group.TrustedStoreLocation != null)
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.TrustedStoreLocation, false, false))
                    {
                        // Remove explicit acceptance for the certificate
                        ICertificate explitlyTrustedCert = store.Find(e.Thumbprint, false);
                        // Acceptance is withdrawn before the store entry is deleted, because the
                        // certificate object is looked up from this store and could not be found
                        // once it is removed. Both the application validator and each endpoint's
                        // validator are cleared, so the certificate stops being accepted on every
                        // endpoint and not only at application level.
                        if (explitlyTrustedCert != null)
                        {
                            this.Application.CertificateValidator.RemoveAcceptance(explitlyTrustedCert);

                            // Without endpoints, only the application validator is cleared.
                            if (this.Application.Endpoints != null)
                            {
                                foreach (EndpointDescription description in this.Application.Endpoints)
                                {
                                    (description.UserData as EndpointConfiguration).CertificateValidator.RemoveAcceptance(explitlyTrustedCert);
                                }
                            }
                        }

                        // The thumbprint is removed whether or not it was found above.
                        store.Remove(e.Thumbprint);
                    }
                }
            }
            else
            {
                if (certificateGroup.Group.IssuersStoreLocation != null)
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(SecurityProvider, certificateGroup.Group.IssuersStoreLocation, false, false))
                    {
                        // Issuer removals touch only the store; no validator acceptance is
                        // withdrawn.
                        store.Remove(e.Thumbprint);
                    }
                }
            }
        }
		#endregion

		/// <summary>
        /// Determines whether the user has admin rights.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// <c>true</c> if user has admin access, <c>false</c> otherwise.
        /// </returns>
        protected virtual bool HasAdminAccess(RequestContext context)
        {
            // check for permission.
            if (!context.IsDefaultServerContext)
            {
                // anonymous is never an admin.
                if (context.UserIdentity == null || !context.UserIdentity.IsAdministrator)
                {
                    // A missing identity counts as non-admin. The default server context skips the
                    // identity check entirely and is always allowed.
                    return false;
                }
            }

            // the default server context and administrators are allowed.
            return true;
        }

        private object m_lock = new object();

        #region SecurityDiagnosticsNodeAccessInfo Sub-Class
        /// <summary>
        /// Inherit NodeAccessInfo as INodeAccessInfo interface
        /// </summary>
        internal class SecurityDiagnosticsNodeAccessInfo : INodeAccessInfo
        {
            #region HasAccess       
            /// <summary>
            /// This wrapped access info decides every check not already rejected by the security
            /// mode rule below.
            /// </summary>
            private NodeAccessInfo m_NodeAccessInfo;
            /// <summary>
            /// The encrypt methods only can be called under Encrypted mode
            /// </summary>
            /// <param name="nodeAccessInfo"></param>
            public SecurityDiagnosticsNodeAccessInfo(NodeAccessInfo nodeAccessInfo)
            {
                // There is no null check here; a null argument fails only when a mode-aware
                // HasAccess call reaches the wrapped object.
                this.m_NodeAccessInfo = nodeAccessInfo;
            }
            #endregion HasAccess
            #region HasAccess

            /// <summary>
            /// Determines whether this instance has access to the node.
            /// </summary>
            /// <param name="requiredPermissions">The required permissions.</param>
            /// <param name="scopeIds">The scope ids.</param>
            /// <returns>
            ///   <c>true</c> if this instance has the specified required permissions; otherwise, <c>false</c>.
            /// </returns>
            public bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds)
            {
                // Without a security mode there is nothing to check against, so this overload
                // always denies.
                return false;
            }

            /// <summary>
            /// Determines whether this instance has the specified required permissions.
            /// </summary>
            /// <param name="requiredPermissions">The required permissions.</param>
            /// <param name="scopeIds">The scope ids.</param>
            /// <param name="securityMode">The security mode.</param>
            /// <returns>
            ///   <c>true</c> if this instance has the specified required permissions; otherwise, <c>false</c>.
            /// </returns>
            public bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds, MessageSecurityMode securityMode)
            {
                // Any request that includes Write requires SignAndEncrypt. For example, Read|Write
                // over a Sign-only channel returns false without consulting the wrapped info.
                if ((requiredPermissions & PermissionType.Write) != 0)
                {
                    if (securityMode != MessageSecurityMode.SignAndEncrypt)
                    {
                        return false;
                    }
                }
                
                // Passing the mode check does not grant access by itself; the wrapped info can
                // still deny.
                return this.m_NodeAccessInfo.HasAccess(requiredPermissions, scopeIds, securityMode);
            }

            /// <summary>
            /// Determines whether this instance is based on the specified security mode.
            /// </summary>
            /// <param name="securityMode">The security mode.</param>
            /// <returns>
            ///   <c>true</c> if this instance has access; otherwise, <c>false</c>.
            /// </returns>
            public bool HasAccess(MessageSecurityMode securityMode)
            {
                // This overload applies no write rule and delegates entirely.
                return this.m_NodeAccessInfo.HasAccess(securityMode);
            }
            #endregion
        }
        #endregion
        #region CloseSessionAsyncRequestData Class

        /// <summary>
        /// Records the state of a CloseSession operation.
        /// </summary>
        private class CloseSessionAsyncRequestData
        {
			/// <summary>
			/// Gets or sets the context.
			/// </summary>
			/// <value>The context.</value>
            public RequestContext Context { get; set; }

            /// <summary>
            /// Gets or sets the session.
            /// </summary>
            /// <value>The session.</value>
            public Session Session { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether subscriptions should be deleted.
            /// </summary>
            /// <value><c>true</c> if subscriptions should be deleted; otherwise, <c>false</c>.</value>
            public bool DeleteSubscriptions { get; set; }
        }
        #endregion
        #region BrowseAsyncRequestData Class

        /// <summary>
        /// Records the state of a Browse operation.
        /// </summary>
        private class BrowseAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public BrowseRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public BrowseResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
			/// <summary>
			/// Gets or sets the continuation point count.
			/// </summary>
			/// <value>The continuation point count.</value>
			public int ContinuationPointCount { get; set; }
		}
        #endregion
        #region BrowseNextAsyncRequestData Class

        /// <summary>
        /// Records the state of a BrowseNext operation.
        /// </summary>
        private class BrowseNextAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public BrowseNextRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the continuation points.
			/// </summary>
			/// <value>The continuation points.</value>
			public List<ContinuationPoint> ContinuationPoints { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public BrowseResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
			/// <summary>
			/// Gets or sets the continuation point count.
			/// </summary>
			/// <value>The continuation point count.</value>
			public int ContinuationPointCount { get; set; }
		}
        #endregion
        #region TranslateAsyncRequestData Class

        /// <summary>
        /// Records the state of a TranslateBrowsePathsToNodeIds operation.
        /// </summary>
        private class TranslateAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public TranslateBrowsePathsToNodeIdsRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public BrowsePathResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region AsyncRequestData Class

        /// <summary>
        /// Base class which records the state of asynchronous request.
        /// </summary>
        private abstract class AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the context.
			/// </summary>
			/// <value>The context.</value>
            public RequestContext Context { get; set; }

			/// <summary>
			/// Gets or sets the incoming.
			/// </summary>
			/// <value>The incoming.</value>
			public IEndpointIncomingRequest Incoming { get; set; }

			/// <summary>
			/// Gets or sets the operation count.
			/// </summary>
			/// <value>The operation count.</value>
			public int OperationCount { get; set; }

			/// <summary>
            /// Called when an operation completes.
            /// </summary>
            /// <returns><c>true</c> if the last operation has completed; <c>false</c> otherwise.</returns>
            public bool OperationComplete()
            {
                // The counter is decremented before the test, so with OperationCount 3 the third
                // call returns true. A count that starts at 0 makes the first call return true,
                // and further calls keep returning true as the count only goes more negative.
                OperationCount--;

                if (OperationCount <= 0)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
        #region ReadAsyncRequestData Class

        /// <summary>
        /// Records the state of a Read operation.
        /// </summary>
        private class ReadAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public ReadRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public DataValueCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region WriteAsyncRequestData Class

        /// <summary>
        /// Records the state of a Write operation.
        /// </summary>
        private class WriteAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public WriteRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public StatusCodeCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region CallAsyncRequestData Class

        /// <summary>
        /// Records the state of a Call operation.
        /// </summary>
        private class CallAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public CallRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public CallMethodResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region HistoryReadAsyncRequestData Class

        /// <summary>
        /// Records the state of a HistoryRead operation.
        /// </summary>
        private class HistoryReadAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public HistoryReadRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public HistoryReadResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region HistoryUpdateAsyncRequestData Class

        /// <summary>
        /// Records the state of a HistoryUpdate operation.
        /// </summary>
        private class HistoryUpdateAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public HistoryUpdateRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public HistoryUpdateResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region CreateMonitoredItemsAsyncRequestData Class

        /// <summary>
        /// Records the state of a CreateMonitoredItems operation.
        /// </summary>
        private class CreateMonitoredItemsAsyncRequestData : AsyncRequestData
        {
			/// <summary>
			/// Gets or sets the request.
			/// </summary>
			/// <value>The request.</value>
			public CreateMonitoredItemsRequest Request { get; set; }
			/// <summary>
			/// Gets or sets the subscription.
			/// </summary>
			/// <value>The subscription.</value>
			public Subscription Subscription { get; set; }
			/// <summary>
			/// Gets or sets the results.
			/// </summary>
			/// <value>The results.</value>
			public MonitoredItemCreateResultCollection Results { get; set; }
			/// <summary>
			/// Gets or sets the diagnostic infos.
			/// </summary>
			/// <value>The diagnostic infos.</value>
			public DiagnosticInfoCollection DiagnosticInfos { get; set; }
		}
        #endregion
        #region NewMonitoredItemEventArgs Class
        /// <summary>
        /// Stores the arguments recieved when the CreateMonitoredItemsAsync method is called.
        /// </summary>
        public class NewMonitoredItemEventArgs : System.EventArgs
        {
            /// <summary>
            /// Gets the node id associated with the monitored item request.
            /// </summary>
            /// <value>The node id.</value>
            public NodeId NodeId
            {
                // This is derived from Request on every read and throws NullReferenceException
                // while Request or its ItemToMonitor is null.
                get { return this.Request.ItemToMonitor.NodeId; }
            }

            /// <summary>
            /// Gets or sets the request.
            /// The full create monitored item request including the filters.
            /// </summary>
            /// <value>The request.</value>
            public MonitoredItemCreateRequest Request { get; set; }

            /// <summary>
            /// Gets or sets the result.
            /// Any object that implements IEventConditionMonitoringResult if the item is monitoring events.
            /// </summary>
            /// <value>The result.</value>
            public EventMonitoringResult Result { get; set; }
        }
        #endregion
        #region ModifyMonitoredItemsAsyncRequestData Class

        /// <summary>
        /// Records the state of a ModifyMonitoredItems operation.
        /// </summary>
        private class ModifyMonitoredItemsAsyncRequestData : AsyncRequestData
        {
            /// <summary>
            /// Gets or sets the request.
            /// </summary>
            /// <value>The request.</value>
            public ModifyMonitoredItemsRequest Request { get; set; }
            /// <summary>
            /// Gets or sets the subscription.
            /// </summary>
            /// <value>The subscription.</value>
            public Subscription Subscription { get; set; }
            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public MonitoredItemModifyResultCollection Results { get; set; }
            /// <summary>
            /// Gets or sets the diagnostic infos.
            /// </summary>
            /// <value>The diagnostic infos.</value>
            public DiagnosticInfoCollection DiagnosticInfos { get; set; }
        }
        #endregion
        #region SetMonitoringModeAsyncRequestData Class

        /// <summary>
        /// Records the state of a SetMonitoringMode operation.
        /// </summary>
        private class SetMonitoringModeAsyncRequestData : AsyncRequestData
        {
            /// <summary>
            /// Gets or sets the request.
            /// </summary>
            /// <value>The request.</value>
            public SetMonitoringModeRequest Request { get; set; }
            /// <summary>
            /// Gets or sets the subscription.
            /// </summary>
            /// <value>The subscription.</value>
            public Subscription Subscription { get; set; }
            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public StatusCodeCollection Results { get; set; }
            /// <summary>
            /// Gets or sets the diagnostic infos.
            /// </summary>
            /// <value>The diagnostic infos.</value>
            public DiagnosticInfoCollection DiagnosticInfos { get; set; }
        }
        #endregion
        #region DeleteMonitoredItemsAsyncRequestData Class

        /// <summary>
        /// Records the state of a DeleteMonitoredItems operation.
        /// </summary>
        private class DeleteMonitoredItemsAsyncRequestData : AsyncRequestData
        {
            /// <summary>
            /// Gets or sets the request.
            /// </summary>
            /// <value>The request.</value>
            public DeleteMonitoredItemsRequest Request { get; set; }
            /// <summary>
            /// Gets or sets the subscription.
            /// </summary>
            /// <value>The subscription.</value>
            public Subscription Subscription { get; set; }
            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public StatusCodeCollection Results { get; set; }
            /// <summary>
            /// Gets or sets the diagnostic infos.
            /// </summary>
            /// <value>The diagnostic infos.</value>
            public DiagnosticInfoCollection DiagnosticInfos { get; set; }

        }
        #endregion
        #region QueryAsyncRequestData Class

        /// <summary>
        /// Records the state of a Query operation.
        /// </summary>
        private class QueryAsyncRequestData : AsyncRequestData
        {
        }
        #endregion
        #region RequestServerStateChangeData Struct

        /// <summary>
        /// Stores the data passed to the RequestServerStateChange method.
        /// </summary>
        private class RequestServerStateChangeData
        {
            /// <summary>
            /// Indicates if a restart is requested instead of just a change in state.
            /// </summary>
            public bool Restart;

            /// <summary>
            /// The new server state.
            /// </summary>
            public ServerState State;

            /// <summary>
            /// The time at which the server will be ready to accept requests.
            /// </summary>
            public System.DateTime EstimatedReturnTime;
        }
        #endregion
    }
}
