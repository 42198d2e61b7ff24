// Stand-in for DOTween (DG.Tweening); nothing in src/ calls it, so the namespace is empty and only
// lets UIHandler's using stand.
namespace DG.Tweening
{
}
