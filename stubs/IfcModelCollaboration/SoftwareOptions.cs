// Stand-in for the IFC export settings library's SoftwareOptions: the programs an export is made from and for.
namespace IfcModelCollaboration
{
    public enum SoftwareOptions { TeklaTC, TeklaStructures, ArchiCADRD500, AutoCADArchitecture, AutoCADPlant3D, AutoCADMEP }
}
