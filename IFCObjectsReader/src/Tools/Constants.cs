namespace IFCObjectsReader.Tools
{
	/// <summary>
	/// Holds different constants of this tool.
	/// </summary>
	public static class Constants
	{
		#region Representation Types

		/// <summary>
		/// Readable constant for Mapped Representation type.
		/// </summary>
		public static readonly string MappedRepresentation = "MappedRepresentation";

		/// <summary>
		/// Readable constant for Brep type.
		/// </summary>
		public static readonly string BrepRepresentation = "Brep";

	    /// <summary>
	    /// Constains string to represent IFC surface model representation type
	    /// </summary>
	    public static readonly string SurfaceModelRepresentation = "SurfaceModel";


	    #endregion

		#region Application Names
		
		/// <summary>
		/// Application name of Tekla Structures.
		/// </summary>
		public static readonly string AppTeklaStructures = "Tekla Structures";

        #endregion

		#region Profile Types

		/// <summary>
		/// Readable constant for CHS profile type.
		/// </summary>
		public static readonly string ProfileChs = "CHS";

		/// <summary>
		/// Readable constant for D profile type.
		/// </summary>
		public static readonly string ProfileD = "D";

		/// <summary>
		/// Readable constant for C profile type.
		/// </summary>
		public static readonly string ProfileC = "C";

		/// <summary>
		/// Readable constant for HI profile type.
		/// </summary>
		public static readonly string ProfileHi = "HI";

		/// <summary>
		/// Readable constant for L profile type.
		/// </summary>
		public static readonly string ProfileL = "L";

		/// <summary>
		/// Readable constant for P profile type.
		/// </summary>
		public static readonly string ProfileP = "P";

		/// <summary>
		/// Readable constant for T profile type.
		/// </summary>
		public static readonly string ProfileT = "T";

		/// <summary>
		/// Readable constant for U profile type.
		/// </summary>
		public static readonly string ProfileU = "U";

		/// <summary>
		/// Readable constant for Z profile type.
		/// </summary>
		public static readonly string ProfileZ = "Z";

		/// <summary>
		/// Readable constant for profile type custom.
		/// </summary>
		public static readonly string ProfileTypeCustom = "Custom";

		/// <summary>
		/// Readable constant for profile type Bounding box.
		/// </summary>
		public static readonly string ProfileTypeBoundingBox = "Bounding box";

		/// <summary>
		/// Readable constant for C-profile parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeC = "C profile";

		/// <summary>
		/// Readable constant for circle hollow parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeCircleHollow = "Circle hollow profile";

		/// <summary>
		/// Readable constant for circle parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeCircle = "Circle profile";

		/// <summary>
		/// Readable constant for ellipse parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeEllipse = "Ellipse profile";

		/// <summary>
		/// Readable constant for I parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeI = "I profile";

		/// <summary>
		/// Readable constant for L parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeL = "L profile";

		/// <summary>
		/// Readable constant for rectangle hollow parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeRectangleHollow = "Rectangle hollow profile";

		/// <summary>
		/// Readable constant for rectangle parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeRectangle = "Rectangle profile";

		/// <summary>
		/// Readable constant for T parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeT = "T profile";

		/// <summary>
		/// Readable constant for U parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeU = "U profile";

		/// <summary>
		/// Readable constant for Z parametric profile type.
		/// </summary>
		public static readonly string ProfileTypeZ = "Z profile";

		/// <summary>
		/// Readable constant for profile hot rolled type.
		/// </summary>
		public static readonly string ProfileSubtypeHotrolled = "Hot rolled";

		/// <summary>
		/// Readable constant for profile cold rolled type.
		/// </summary>
		public static readonly string ProfileSubtypeColdrolled = "Cold rolled";

		/// <summary>
		/// Readable constant for score separator in parametric profiles.
		/// </summary>
		public static readonly string ParametricProfileSeparatorScore = "-";

		/// <summary>
		/// Readable constant for star separator in parametric profiles.
		/// </summary>
		public static readonly string ParametricProfileSeparatorStar = "*";

		/// <summary>
		/// Readable constant for not recognized profiles.
		/// </summary>
		public static readonly string ProfileUnknown = "Unknown";

		/// <summary>
		/// Readable constant for PL profile type.
		/// </summary>
		public static readonly string ProfilePl = "PL";

		/// <summary>
		/// Readable constant for PLT profile type.
		/// </summary>
		public static readonly string ProfilePlt = "PLT";

		/// <summary>
		/// Readable constant for PLATE profile type.
		/// </summary>
		public static readonly string ProfilePlate = "PLATE";

		/// <summary>
		/// Readable constant for BLT profile type.
		/// </summary>
		public static readonly string ProfileBlt = "BLT";

		/// <summary>
		/// Readable constant for BL profile type.
		/// </summary>
		public static readonly string ProfileBl = "BL";

		/// <summary>
		/// Readable constant for BPL profile type.
		/// </summary>
		public static readonly string ProfileBpl = "BPL";

		/// <summary>
		/// Readable constant for FL profile type.
		/// </summary>
		public static readonly string ProfileFl = "FL";

		/// <summary>
		/// Readable constant for FLT profile type.
		/// </summary>
		public static readonly string ProfileFlt = "FLT";

		/// <summary>
		/// Readable constant for FPL profile type.
		/// </summary>
		public static readonly string ProfileFpl = "FPL";

		/// <summary>
		/// Readable constant for CUT profile type.
		/// </summary>
		public static readonly string ProfileCut = "CUT";

		#endregion

		#region Materials

		/// <summary>
		/// Readable constant for unknown material type.
		/// </summary>
		public static readonly string MaterialUnknown = "Unknown";

		/// <summary>
		/// Readable constant for undefined concrete material type.
		/// </summary>
		public static readonly string MaterialConcreteUndef = "Concrete_Undefined";

		/// <summary>
		/// Readable constant for undefined steel material type.
		/// </summary>
		public static readonly string MaterialSteelUndef = "Steel_Undefined";

	   #endregion

		#region Class attribute

		/// <summary>
		/// Readable constant class attribute value 990.
		/// </summary>
		public static readonly string Class990 = "990";
		
		/// <summary>
		/// Readable constant class attribute value 991.
		/// </summary>
		public static readonly string Class991 = "991";
		
		/// <summary>
		/// Readable constant class attribute value 992.
		/// </summary>
		public static readonly string Class992 = "992";
		
		/// <summary>
		/// Readable constant class attribute value 993.
		/// </summary>
		public static readonly string Class993 = "993";
		
		/// <summary>
		/// Readable constant class attribute value 994.
		/// </summary>
		public static readonly string Class994 = "994";
		
		/// <summary>
		/// Readable constant class attribute value 995.
		/// </summary>
		public static readonly string Class995 = "995";

		/// <summary>
		/// Readable constant class attribute value 996.
		/// </summary>
		public static readonly string Class996 = "996";

		#endregion

		#region Strings

		/// <summary>
		/// Readable constant 'Asterisk'.
		/// </summary>
		public static readonly string Asterisk = "*";

		/// <summary>
		/// Readable constant 'Directory Separator'.
		/// </summary>
		public static readonly string DirSeparator = "\\";

		/// <summary>
		/// Readable constant 'Underscore Delimiter'.
		/// </summary>
		public static readonly string DelimiterUnderscore = "_";
		
		/// <summary>
		/// Common prefix for arbitrary profile names
		/// </summary>
		public static readonly string ArbitProfileNamePrefix = "PROFILE";
		
		/// <summary>
		/// Readable constant 'Txt extension'.
		/// </summary>
		public static readonly string SuffixTxt = ".txt";

		/// <summary>
		/// Readable constant 'Xml Extension'
		/// </summary>
		public static readonly string SuffixXml = ".xml";

		/// <summary>
		/// Readable constant 'Default Property Set Prefix'.
		/// </summary>
		public static readonly string DefaultPropertysetName = "NONAME";

		/// <summary>
		/// Readable constant 'Numbering separator'
		/// </summary>
		public static readonly string NumberingSeparator = "-";

		/// <summary>
		/// Readable constant 'Default Brep Type Name'
		/// </summary>
		public static readonly string DefaultBreptypeName = "IFC BREP";

		/// <summary>
		///  Readable constant for GUID Report property identifier
		/// </summary>
		public static readonly string ExternalGuidReportPropertyIdentifier = "EXTERNAL.GUID";
		#endregion

		#region PropertyName 

		/// <summary>
		/// Readable constant 'Tekla Common'
		/// </summary>
		public static readonly string TeklaGeneralPropertySet = "Tekla Common";

		/// <summary>
		/// Readable constant 'MagiCad Ductwork Property Set'
		/// </summary>
		public static readonly string MagiCadPropertySet = "MagiCAD Pset_ProvisionForVoid";

		/// <summary>
		/// Readable constant for Finish property
		/// </summary>
		public static readonly string PropertyFinish = "Finish";

		/// <summary>
		/// Readable constant for Profile property
		/// </summary>
		public static readonly string PropertyProfile = "Profile";

		/// <summary>
		/// Readable constant for Name property
		/// </summary>
		public static readonly string PropertyName = "Name";

		/// <summary>
		/// Readable constant for Shape property
		/// </summary>
		public static readonly string MagiCadShape = "Shape";

		/// <summary>
		/// Readable constant for Diameter property
		/// </summary>
		public static readonly string MagiCadDiameter = "Diameter";

		/// <summary>
		/// Readable constant for Height property
		/// </summary>
		public static readonly string MagiCadHeight = "Height";

		/// <summary>
		/// Readable constant for Width property
		/// </summary>
		public static readonly string MagiCadWidth = "Width";

		/// <summary>
		/// Readable constant for Description property
		/// </summary>
		public static readonly string PropertyDescription = "Description";

		/// <summary>
		/// Readable constant for Reference property
		/// </summary>
		public static readonly string PropertyReference = "Reference";

	    #endregion
	}

	/// <summary>
	/// Holds different profile sub types
	/// </summary>
    public static class ProfileSubType
	{
		#region Profile SubType Strings

		/// <summary>
		/// Readable constant IShapeProfile sub type.
		/// </summary>
		public static readonly string IShapeProfileSubType = "PROFILE_I-PROFILE_I_HOT_ROLLED";

		/// <summary>
		/// Readable constant LShapeProfile sub type.
		/// </summary>
		public static readonly string LShapeProfileSubType = "PROFILE_L-PROFILE_L_HOT_ROLLED";

		/// <summary>
		/// Readable constant TShapeProfile sub type.
		/// </summary>
		public static readonly string TShapeProfileSubType = "PROFILE_T-PROFILE_T_HOT_ROLLED";

		/// <summary>
		/// Readable constant UShapeProfile sub type.
		/// </summary>
		public static readonly string UShapeProfileSubType = "PROFILE_U-PROFILE_U_HOT_ROLLED";

		/// <summary>
		/// Readable constant CShapeProfile sub type.
		/// </summary>
		public static readonly string CShapeProfileSubType = "PROFILE_C-PROFILE_C_COLD_ROLLED";

		/// <summary>
		/// Readable constant ZShapeProfile sub type.
		/// </summary>
		public static readonly string ZShapeProfileSubType = "PROFILE_Z-PROFILE_Z_COLD_ROLLED";

		/// <summary>
		/// Readable constant RectHollowProfile sub type.
		/// </summary>
		public static readonly string RectangleHollowProfileSubType = "PROFILE_P-PROFILE_P_RECTANGULAR";

		/// <summary>
		/// Readable constant CircleHollowProfile sub type.
		/// </summary>
		public static readonly string CircleHollowProfileSubType = "PROFILE_PD-PROFILE_PD_CIRCULAR";

		/// <summary>
		/// Readable constant CircleProfile sub type.
		/// </summary>
		public static readonly string CircleProfileSubType = "PROFILE_D-PROFILE_D_CIRCULAR";

		/// <summary>
		/// Readable constant EllipseProfile sub type.
		/// </summary>
		public static readonly string ProfileEllipse = "ELLIPSE";

		#endregion
	}
    
	/// <summary>
	/// Holds a list of text strings
	/// </summary>
    public static class MessageStrings
	{
		/// <summary>
		/// Readable constant for parametric profiles.
		/// </summary>
		public static readonly string MessageParametricProfilesClassifiedAs998 = "Parts that are not parametric are classified as 998 in CLASS field.";

		/// <summary>
		/// Readable constant for please check selection filter.
		/// </summary>
		public static readonly string MessageCheckSelectionFilter = "Please check selection filter.";

		/// <summary>
		/// Readable constant for native model object selected.
		/// </summary>
		public static readonly string MessageNativeModelobjectSelected = "Native model object(s) selected.";

		/// <summary>
		/// Readable constant for failed alarm.
		/// </summary>
		public static readonly string MessageFailed = "albl_failed";
	}
	
	/// <summary>
	/// Holds read attributes of reference representations
	/// </summary>
	public static class ReferenceTypeStrings
	{
		/// <summary>
		/// Readable constant for reading arbitrary type attributes.
		/// </summary>
		public static readonly string Arbitrary = "albl_Arbitrary";

		/// <summary>
		/// Readable constant for reading surface geometry type attributes.
		/// </summary>
		public static readonly string SurfaceGeometry = "albl_Surface_geometry";

		/// <summary>
		/// Readable constant for reading parametric type attributes.
		/// </summary>
		public static readonly string Parametric = "albl_Parametric";

	}
}
