// Stand-in for the DOTween plug-in (namespace DG.Tweening): the scripts only name the namespace in a
// using directive, so it holds nothing usable.
namespace DG.Tweening
{
	static class Placeholder { }
}
