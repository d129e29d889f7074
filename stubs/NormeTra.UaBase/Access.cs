// Stand-in for the OPC UA stack base library: node permissions (owner/group/other permission sets).
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    /// <summary>Operations a permission set allows.</summary>
    [Flags]
    public enum PermissionType : uint
    {
        None = 0, Browse = 1, Read = 2, Write = 4, Call = 8, ReadHistory = 16, InsertHistory = 32, ModifyHistory = 64, DeleteHistory = 128, All = 255
    }

    /// <summary>The access a user asks for; the bits match PermissionType.</summary>
    [Flags]
    public enum UserAccessMask : uint
    {
        None = 0, ReadAttribute = 1, Read = 2, Write = 4, ReadDataHistory = 16, InsertDataHistory = 32, UpdateDataHistory = 64, DeleteDataHistory = 128
    }

    /// <summary>Decides whether a user (given by its scope ids) may do something on a node.</summary>
    public interface INodeAccessInfo
    {
        bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds);
        bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds, MessageSecurityMode securityMode);
        bool HasAccess(MessageSecurityMode securityMode);
    }

    /// <summary>
    /// Permissions packed as in the server code: bits 20-29 owner, 10-19 group, 0-9 others,
    /// bit 31 hides the node from users that are neither owner nor group member.
    /// </summary>
    [Serializable]
    public class NodeAccessInfo : INodeAccessInfo
    {
        public NodeAccessInfo(uint permissions, uint ownerId, uint groupId)
        {
            Permissions = permissions; OwnerId = ownerId; GroupId = groupId;
        }

        public NodeAccessInfo(PermissionType owner, PermissionType group, PermissionType others, uint ownerId, uint groupId)
            : this(((uint)owner << 20) | ((uint)group << 10) | (uint)others, ownerId, groupId)
        {
        }

        public uint Permissions { get; }
        public uint OwnerId { get; }
        public uint GroupId { get; }

        public PermissionType OwnerPermissions => (PermissionType)((Permissions >> 20) & 0x3FF);
        public PermissionType GroupPermissions => (PermissionType)((Permissions >> 10) & 0x3FF);
        public PermissionType OtherPermissions => (PermissionType)(Permissions & 0x3FF);

        public bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds)
        {
            PermissionType granted = OtherPermissions;
            if (scopeIds != null)
            {
                if (scopeIds.Contains(OwnerId)) granted |= OwnerPermissions;
                if (scopeIds.Contains(GroupId)) granted |= GroupPermissions;
            }
            return (granted & requiredPermissions) == requiredPermissions;
        }

        public bool HasAccess(PermissionType requiredPermissions, IList<uint> scopeIds, MessageSecurityMode securityMode) => HasAccess(requiredPermissions, scopeIds);

        /// <summary>No permission set here depends on the security mode alone.</summary>
        public bool HasAccess(MessageSecurityMode securityMode) => true;
    }
}
