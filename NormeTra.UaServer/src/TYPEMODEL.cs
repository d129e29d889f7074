using System;
using System.ComponentModel;

using NormeTra.UaBase;

namespace NormeTra.UaServer
{
	#region TwoStateDiscreteModel Class
#if (!OPCUA_EXCLUDE_TwoStateDiscreteModel)

	/// <summary>
	/// Stores an instance of the TwoStateDiscreteType ObjectType.
	/// </summary>
	[UaTypeDefinition(NodeId=2373u, NamespaceUri=UaNamespaces.OPCUA)]
	public class TwoStateDiscreteModel : DiscreteItemModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public TwoStateDiscreteModel()
		:
			this(null as TwoStateDiscreteModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public TwoStateDiscreteModel(TwoStateDiscreteModel template)
		:
			base(template)
		{
			if (template != null)
			{
				FalseState = (LocalizedText)template.FalseState?.Clone();
				TrueState = (LocalizedText)template.TrueState?.Clone();
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: Boolean
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public Boolean Value
		{
			get
			{
				if (base.Value == null)
				{
					return false;
				}

				return (Boolean)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: FalseState
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public LocalizedText FalseState { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: TrueState
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public LocalizedText TrueState { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region DataTypeDescriptionModel Class
#if (!OPCUA_EXCLUDE_DataTypeDescriptionModel)

	/// <summary>
	/// Stores an instance of the DataTypeDescriptionType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=69u, NamespaceUri=UaNamespaces.OPCUA)]
	public class DataTypeDescriptionModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public DataTypeDescriptionModel()
		:
			this(null as DataTypeDescriptionModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public DataTypeDescriptionModel(DataTypeDescriptionModel template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.DataTypeVersion != null) { DataTypeVersion = (string)template.DataTypeVersion.Clone(); }
				if (template.DictionaryFragment != null) { DictionaryFragment = (byte[])template.DictionaryFragment.Clone(); }
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public String Value
		{
			get
			{
				return (String)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: DataTypeVersion
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String DataTypeVersion { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: DictionaryFragment
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Byte
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Byte[] DictionaryFragment { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region DataTypeDictionaryModel Class
#if (!OPCUA_EXCLUDE_DataTypeDictionaryModel)

	/// <summary>
	/// Stores an instance of the DataTypeDictionaryType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=72u, NamespaceUri=UaNamespaces.OPCUA)]
	public class DataTypeDictionaryModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public DataTypeDictionaryModel()
		:
			this(null as DataTypeDictionaryModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public DataTypeDictionaryModel(DataTypeDictionaryModel template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.DataTypeVersion != null) { DataTypeVersion = (string)template.DataTypeVersion.Clone(); }
				if (template.Deprecated != null) { Deprecated = template.Deprecated; }
				if (template.NamespaceUri != null) { NamespaceUri = (string)template.NamespaceUri.Clone(); }
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: Byte
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public Byte[] Value
		{
			get
			{
				return (Byte[])base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: DataTypeVersion
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String DataTypeVersion { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: Deprecated
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Boolean
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Boolean? Deprecated { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: NamespaceUri
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String NamespaceUri { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region FrameModel Class
#if (!OPCUA_EXCLUDE_FrameModel)

	/// <summary>
	/// Stores an instance of the FrameType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=18786u, NamespaceUri=UaNamespaces.OPCUA)]
	public class FrameModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public FrameModel()
		:
			this(null as FrameModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public FrameModel(FrameModel template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.BaseFrame != null) { BaseFrame = (NodeId)template.BaseFrame.Clone(); }
				CartesianCoordinates = (CartesianCoordinates)template.CartesianCoordinates?.Clone();
				if (template.Constant != null) { Constant = template.Constant; }
				if (template.FixedBase != null) { FixedBase = template.FixedBase; }
				Orientation = (Orientation)template.Orientation?.Clone();
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: Frame
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public Frame Value
		{
			get
			{
				return (Frame)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: BaseFrame
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: NodeId
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public NodeId BaseFrame { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: CartesianCoordinates
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: CartesianCoordinates
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public CartesianCoordinates CartesianCoordinates { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: Constant
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Boolean
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Boolean? Constant { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: FixedBase
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Boolean
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Boolean? FixedBase { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: Orientation
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Orientation
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Orientation Orientation { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region ThreeDFrameModel Class
#if (!OPCUA_EXCLUDE_ThreeDFrameModel)

	/// <summary>
	/// Stores an instance of the ThreeDFrameType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=18791u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ThreeDFrameModel : FrameModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ThreeDFrameModel()
		:
			this(null as ThreeDFrameModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ThreeDFrameModel(ThreeDFrameModel template)
		:
			base(template)
		{
			if (template != null)
			{
				CartesianCoordinates = (ThreeDCartesianCoordinates)template.CartesianCoordinates?.Clone();
				Orientation = (ThreeDOrientation)template.Orientation?.Clone();
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: ThreeDFrame
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new ThreeDFrame Value
		{
			get
			{
				return (ThreeDFrame)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: CartesianCoordinates
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: ThreeDCartesianCoordinates
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public new ThreeDCartesianCoordinates CartesianCoordinates
		{
			get
			{
				return (ThreeDCartesianCoordinates)base.CartesianCoordinates;
			}

			set
			{
				base.CartesianCoordinates = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: Orientation
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: ThreeDOrientation
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public new ThreeDOrientation Orientation
		{
			get
			{
				return (ThreeDOrientation)base.Orientation;
			}

			set
			{
				base.Orientation = value;
			}
		}

		#endregion
	}
#endif
	#endregion
	
	#region GuardVariableModel Class
#if (!OPCUA_EXCLUDE_GuardVariableModel)

	/// <summary>
	/// Stores an instance of the GuardVariableType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=15113u, NamespaceUri=UaNamespaces.OPCUA)]
	public class GuardVariableModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public GuardVariableModel()
		:
			this(null as GuardVariableModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public GuardVariableModel(GuardVariableModel template)
		:
			base(template)
		{
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public LocalizedText Value
		{
			get
			{
				return (LocalizedText)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}

		#endregion
	}
#endif
	#endregion
	
	#region ElseGuardVariableModel Class
#if (!OPCUA_EXCLUDE_ElseGuardVariableModel)

	/// <summary>
	/// Stores an instance of the ElseGuardVariableType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=15317u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ElseGuardVariableModel : GuardVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ElseGuardVariableModel()
		:
			this(null as ElseGuardVariableModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ElseGuardVariableModel(ElseGuardVariableModel template)
		:
			base(template)
		{
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new LocalizedText Value
		{
			get
			{
				return base.Value;
			}

			set
			{
				base.Value = value;
			}
		}

		#endregion
	}
#endif
	#endregion
	
	#region ExpressionGuardVariableModel Class
#if (!OPCUA_EXCLUDE_ExpressionGuardVariableModel)

	/// <summary>
	/// Stores an instance of the ExpressionGuardVariableType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=15128u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ExpressionGuardVariableModel : GuardVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ExpressionGuardVariableModel()
		:
			this(null as ExpressionGuardVariableModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ExpressionGuardVariableModel(ExpressionGuardVariableModel template)
		:
			base(template)
		{
			if (template != null)
			{
				Expression = (ContentFilter)template.Expression?.Clone();
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new LocalizedText Value
		{
			get
			{
				return base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: Expression
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: ContentFilter
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public ContentFilter Expression { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region OptionSetModel Class
#if (!OPCUA_EXCLUDE_OptionSetModel)

	/// <summary>
	/// Stores an instance of the OptionSetType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=11487u, NamespaceUri=UaNamespaces.OPCUA)]
	public class OptionSetModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public OptionSetModel()
		:
			this(null as OptionSetModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public OptionSetModel(OptionSetModel template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.BitMask != null) { BitMask = (Boolean[])template.BitMask.Clone(); }
				if (template.OptionSetValues != null) { OptionSetValues = (LocalizedText[])template.OptionSetValues.Clone(); }
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: BitMask
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Boolean
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Boolean[] BitMask { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: OptionSetValues
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: LocalizedText
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public LocalizedText[] OptionSetValues { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region OptionSetModel<> Class
#if (!OPCUA_EXCLUDE_OptionSetModel)

	/// <summary>
	/// Stores an instance of the OptionSetType VariableType.
	/// </summary>	
	public class OptionSetModel<T> : OptionSetModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public OptionSetModel()
		:  
			this(null as OptionSetModel<T>)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public OptionSetModel(OptionSetModel<T> template)
		: base(template)
		{			
			if (template != null)
			{
				Value = template.Value;
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: OptionSet
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new T Value
		{
			get
			{
				object value = base.Value;

				if (value == null)
				{
					value = default(T);
				}

				return (T)value;
			}

			set	
			{
				base.Value = value;
			}
		}

		#endregion
	}
#endif
	#endregion
	
	#region OrientationModel Class
#if (!OPCUA_EXCLUDE_OrientationModel)

	/// <summary>
	/// Stores an instance of the OrientationType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=18779u, NamespaceUri=UaNamespaces.OPCUA)]
	public class OrientationModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public OrientationModel()
		:
			this(null as OrientationModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public OrientationModel(OrientationModel template)
		:
			base(template)
		{
			if (template != null)
			{
				AngleUnit = (EUInformation)template.AngleUnit?.Clone();
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: Orientation
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public Orientation Value
		{
			get
			{
				return (Orientation)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: AngleUnit
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: EUInformation
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public EUInformation AngleUnit { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region ThreeDOrientationModel Class
#if (!OPCUA_EXCLUDE_ThreeDOrientationModel)

	/// <summary>
	/// Stores an instance of the ThreeDOrientationType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=18781u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ThreeDOrientationModel : OrientationModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ThreeDOrientationModel()
		:
			this(null as ThreeDOrientationModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ThreeDOrientationModel(ThreeDOrientationModel template)
		:
			base(template)
		{
			if (template != null)
			{
				A = template.A;
				B = template.B;
				C = template.C;
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: ThreeDOrientation
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new ThreeDOrientation Value
		{
			get
			{
				return (ThreeDOrientation)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: A
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Double
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Double A { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: B
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Double
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Double B { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: C
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Double
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Double C { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region ProgramDiagnostic2Model Class
#if (!OPCUA_EXCLUDE_ProgramDiagnostic2Model)

	/// <summary>
	/// Stores an instance of the ProgramDiagnostic2Type VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=15383u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ProgramDiagnostic2Model : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ProgramDiagnostic2Model()
		:
			this(null as ProgramDiagnostic2Model)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ProgramDiagnostic2Model(ProgramDiagnostic2Model template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.CreateClientName != null) { CreateClientName = (string)template.CreateClientName.Clone(); }
				if (template.CreateSessionId != null) { CreateSessionId = (NodeId)template.CreateSessionId.Clone(); }
				InvocationCreationTime = template.InvocationCreationTime;
				if (template.LastMethodCall != null) { LastMethodCall = (string)template.LastMethodCall.Clone(); }
				LastMethodCallTime = template.LastMethodCallTime;
				if (template.LastMethodInputArguments != null) { LastMethodInputArguments = (Argument[])template.LastMethodInputArguments.Clone(); }
				if (template.LastMethodInputValues != null) { LastMethodInputValues = (Variant[])template.LastMethodInputValues.Clone(); }
				if (template.LastMethodOutputArguments != null) { LastMethodOutputArguments = (Argument[])template.LastMethodOutputArguments.Clone(); }
				if (template.LastMethodOutputValues != null) { LastMethodOutputValues = (Variant[])template.LastMethodOutputValues.Clone(); }
				LastMethodReturnStatus = template.LastMethodReturnStatus;
				if (template.LastMethodSessionId != null) { LastMethodSessionId = (NodeId)template.LastMethodSessionId.Clone(); }
				LastTransitionTime = template.LastTransitionTime;
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: ProgramDiagnostic2DataType
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new ProgramDiagnostic2DataType Value
		{
			get
			{
				return (ProgramDiagnostic2DataType)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: CreateClientName
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String CreateClientName { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: CreateSessionId
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: NodeId
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public NodeId CreateSessionId { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: InvocationCreationTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime InvocationCreationTime { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodCall
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String LastMethodCall { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodCallTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime LastMethodCallTime { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodInputArguments
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Argument
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Argument[] LastMethodInputArguments { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodInputValues
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: BaseDataType
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Variant[] LastMethodInputValues { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodOutputArguments
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Argument
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Argument[] LastMethodOutputArguments { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodOutputValues
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: BaseDataType
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Variant[] LastMethodOutputValues { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodReturnStatus
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: StatusCode
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public StatusCode LastMethodReturnStatus { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodSessionId
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: NodeId
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public NodeId LastMethodSessionId { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastTransitionTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime LastTransitionTime { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region ProgramDiagnosticModel Class
#if (!OPCUA_EXCLUDE_ProgramDiagnosticModel)

	/// <summary>
	/// Stores an instance of the ProgramDiagnosticType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=2380u, NamespaceUri=UaNamespaces.OPCUA)]
	public class ProgramDiagnosticModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public ProgramDiagnosticModel()
		:
			this(null as ProgramDiagnosticModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public ProgramDiagnosticModel(ProgramDiagnosticModel template)
		:
			base(template)
		{
			if (template != null)
			{
				if (template.CreateClientName != null) { CreateClientName = (string)template.CreateClientName.Clone(); }
				if (template.CreateSessionId != null) { CreateSessionId = (NodeId)template.CreateSessionId.Clone(); }
				InvocationCreationTime = template.InvocationCreationTime;
				if (template.LastMethodCall != null) { LastMethodCall = (string)template.LastMethodCall.Clone(); }
				LastMethodCallTime = template.LastMethodCallTime;
				if (template.LastMethodInputArguments != null) { LastMethodInputArguments = (Variant[])template.LastMethodInputArguments.Clone(); }
				if (template.LastMethodOutputArguments != null) { LastMethodOutputArguments = (Variant[])template.LastMethodOutputArguments.Clone(); }
				LastMethodReturnStatus = template.LastMethodReturnStatus;
				if (template.LastMethodSessionId != null) { LastMethodSessionId = (NodeId)template.LastMethodSessionId.Clone(); }
				LastTransitionTime = template.LastTransitionTime;
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: ProgramDiagnosticDataType
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public new ProgramDiagnosticDataType Value
		{
			get
			{
				return (ProgramDiagnosticDataType)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: CreateClientName
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String CreateClientName { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: CreateSessionId
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: NodeId
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public NodeId CreateSessionId { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: InvocationCreationTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime InvocationCreationTime { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodCall
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: String
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public String LastMethodCall { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodCallTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime LastMethodCallTime { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodInputArguments
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: BaseDataType
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Variant[] LastMethodInputArguments { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodOutputArguments
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: BaseDataType
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Variant[] LastMethodOutputArguments { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodReturnStatus
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: StatusCode
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public StatusCode LastMethodReturnStatus { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastMethodSessionId
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: NodeId
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public NodeId LastMethodSessionId { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: LastTransitionTime
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime LastTransitionTime { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region PubSubDiagnosticsCounterModel Class
#if (!OPCUA_EXCLUDE_PubSubDiagnosticsCounterModel)

	/// <summary>
	/// Stores an instance of the PubSubDiagnosticsCounterType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=19725u, NamespaceUri=UaNamespaces.OPCUA)]
	public class PubSubDiagnosticsCounterModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public PubSubDiagnosticsCounterModel()
		:
			this(null as PubSubDiagnosticsCounterModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public PubSubDiagnosticsCounterModel(PubSubDiagnosticsCounterModel template)
		:
			base(template)
		{
			if (template != null)
			{
				Active = template.Active;
				Classification = template.Classification;
				DiagnosticsLevel = template.DiagnosticsLevel;
				if (template.TimeFirstChange != null) { TimeFirstChange = template.TimeFirstChange; }
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: UInt32
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public UInt32 Value
		{
			get
			{
				if (base.Value == null)
				{
					return 0;
				}

				return (UInt32)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: Active
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Boolean
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Boolean Active { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: Classification
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: PubSubDiagnosticsCounterClassification
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public PubSubDiagnosticsCounterClassification Classification { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: DiagnosticsLevel
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DiagnosticsLevel
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DiagnosticsLevel DiagnosticsLevel { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: TimeFirstChange
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: DateTime
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public DateTime? TimeFirstChange { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region RationalNumberModel Class
#if (!OPCUA_EXCLUDE_RationalNumberModel)

	/// <summary>
	/// Stores an instance of the RationalNumberType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=17709u, NamespaceUri=UaNamespaces.OPCUA)]
	public class RationalNumberModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public RationalNumberModel()
		:
			this(null as RationalNumberModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public RationalNumberModel(RationalNumberModel template)
		:
			base(template)
		{
			if (template != null)
			{
				Denominator = template.Denominator;
				Numerator = template.Numerator;
			}
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: RationalNumber
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public RationalNumber Value
		{
			get
			{
				return (RationalNumber)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}
		
	    /// <summary>
		/// <br/> <br/> Property: Denominator
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: UInt32
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public UInt32 Denominator { get; set; }
		
	    /// <summary>
		/// <br/> <br/> Property: Numerator
		/// <br/> Category: InstanceDeclarations/Property
		/// <br/> Type: Int32
		/// <br/> ValueRank: Scalar
		/// <br/> Access: ReadOnly
		/// </summary> 
		[UaInstanceDeclaration(NamespaceUri = UaNamespaces.OPCUA)]
        public Int32 Numerator { get; set; }

		#endregion
	}
#endif
	#endregion
	
	#region SamplingIntervalDiagnosticsArrayModel Class
#if (!OPCUA_EXCLUDE_SamplingIntervalDiagnosticsArrayModel)

	/// <summary>
	/// Stores an instance of the SamplingIntervalDiagnosticsArrayType VariableType.
	/// </summary>
	[UaTypeDefinition(NodeId=2164u, NamespaceUri=UaNamespaces.OPCUA)]
	public class SamplingIntervalDiagnosticsArrayModel : BaseDataVariableModel
	{
		#region Session Independent Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public SamplingIntervalDiagnosticsArrayModel()
		:
			this(null as SamplingIntervalDiagnosticsArrayModel)
		{			 			
		}
		
		/// <summary>
		/// Deep clone constructor.
		/// </summary>
		/// <param name="template">The template node.</param>
		public SamplingIntervalDiagnosticsArrayModel(SamplingIntervalDiagnosticsArrayModel template)
		:
			base(template)
		{
		}
		#endregion
			
		#region Public Properties		
		/// <summary>
		/// <br/> <br/> Property: Value
		/// <br/> Category: InstanceDeclarations/PropertyMembers
		/// <br/> Type: SamplingIntervalDiagnosticsDataType
		/// <br/> ValueRank: OneDimension
		/// <br/> Access: ReadWrite
		/// </summary>
		[UaInstanceDeclaration(IsValue = true, NamespaceUri = UaNamespaces.OPCUA)]
		public SamplingIntervalDiagnosticsDataTypeCollection Value
		{
			get
			{
				return (SamplingIntervalDiagnosticsDataTypeCollection)base.Value;
			}

			set
			{
				base.Value = value;
			}
		}

		#endregion
	}
#endif
	#endregion
}//namespace
