using System;
using System.Collections.Generic;
using System.Security.Principal;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Stores the user identity of a session.
    /// </summary>   
    public class UserIdentity
    {
        /// <summary>
        /// Handed out as-is through ScopeIds, so callers change this list in place. Readonly only
        /// fixes the reference, not the contents.
        /// </summary>
        private readonly List<uint> m_groupIds;

        #region Constructors
        /// <summary>
        /// Assigns the default values.
        /// </summary>
        public UserIdentity()
        {
            TokenType = UserTokenType.Anonymous;
            m_groupIds = new List<uint>();
        }

        /// <summary>
        /// Creates an identity from the UserIdentityToken.
        /// </summary>
        /// <param name="token">The token.</param>
        public UserIdentity(UserIdentityToken token) : this(token, false)
        {
        }

        /// <summary>
        /// Creates an identity from the UserIdentityToken.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="isAdministrator">If set to <c>true</c> [is administrator].</param>
        public UserIdentity(UserIdentityToken token, bool isAdministrator)
        {
            TokenType = UserTokenType.Anonymous;
            IsAdministrator = isAdministrator;
            m_groupIds = new List<uint>();
            if (isAdministrator)
            {
                // Administrators start with scope id 1 already in the list. Any other ids are
                // added later by callers through ScopeIds.
                m_groupIds.Add(1);
            }

            // A null token, or one that is neither a user-name nor an X509 token, leaves TokenType
            // Anonymous with no user name, password or certificate.
            var utoken = token as UserNameIdentityToken;
            if (utoken != null)
            {
                TokenType = UserTokenType.UserName;
                UserName = utoken.UserName;
                Password = utoken.DecryptedPassword;
            }

            var xtoken = token as X509IdentityToken;
            if (xtoken != null)
            {
                TokenType = UserTokenType.Certificate;
                Certificate = xtoken.Certificate;
            }
        }
        #endregion
           
        #region Public Properties
        /// <summary>
        /// Gets or sets the type of the token.
        /// </summary>
        /// <value>
        /// The type of the token.
        /// </value>
        public UserTokenType TokenType { get; set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                // A Windows identity outranks the token. For example, a user-name identity with
                // WindowsIdentity set shows the Windows account name, not UserName.
                if (WindowsIdentity != null)
                {
                    return WindowsIdentity.Name;
                }

                if (UserName != null && TokenType == UserTokenType.UserName)
                {
                    return UserName;
                }

                if (Certificate != null && TokenType == UserTokenType.Certificate)
                {
                    return Certificate.CommonName;
                }

                // Falls back to the enum name. For example, a UserName identity whose UserName is
                // null displays "UserName", and an anonymous one displays "Anonymous".
                return TokenType.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is administrator.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is administrator; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdministrator { get; set; }

        /// <summary>
        /// Gets or sets the certificate.
        /// </summary>
        /// <value>
        /// The certificate.
        /// </value>
        public ICertificate Certificate { get; set; }

        /// <summary>
        /// Gets the scope ids.
        /// </summary>
        /// <value>
        /// The scope ids.
        /// </value>
        public List<uint> ScopeIds
        {
            get { return m_groupIds; }
        }

        /// <summary>
        /// Gets or sets the windows identity.
        /// </summary>
        /// <value>
        /// The windows identity.
        /// </value>
        public WindowsIdentity WindowsIdentity { get; set; }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // check for object identity.
            if (obj == this)
                return true;

            // check for null.
            if (obj == null)
                return false;

            // must check the type.
            var identity = obj as UserIdentity;

            // Only the token type and the user name or certificate thumbprint take part in
            // equality. Password, IsAdministrator, ScopeIds and WindowsIdentity are ignored.
            if (identity == null)
                return false;

            // check token type.
            if (identity.TokenType != TokenType)
                return false;

            // check anonymous.
            if (TokenType == UserTokenType.Anonymous)
                return true;

            // check username.
            if (TokenType == UserTokenType.UserName)
                return identity.UserName == UserName;

            // check certificate thumbprint.
            if (TokenType == UserTokenType.Certificate)
            {
                // Two certificate identities without a certificate are equal. If only one of them
                // has a certificate, they are not equal.
                if (identity.Certificate == null || Certificate == null)
                    return identity.Certificate == Certificate;

                // Certificates compare by thumbprint, so two distinct certificate objects with the
                // same thumbprint make the identities equal.
                return identity.Certificate.Thumbprint == Certificate.Thumbprint;
            }

            // Any other token type is equal on token type alone. This matches GetHashCode, which
            // adds nothing for those types.
            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // return anonymous.
            int hash = TokenType.GetHashCode();

            // add username.
            if (TokenType == UserTokenType.UserName && UserName != null)
                hash += UserName.GetHashCode();

            // add certificate thumbprint.
            if (TokenType == UserTokenType.Certificate && Certificate != null)
                hash += Certificate.Thumbprint.GetHashCode();

            // Built from the same fields Equals compares, so equal identities hash alike. A null
            // user name or certificate adds nothing to the hash.
            return hash;
        }
        #endregion
    }
}
