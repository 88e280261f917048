// The namespace that CenterVersions.cs and CenterVersionsPackage.cs import; it holds no type.
namespace QueuingSystem.Common.Badges
{
}
