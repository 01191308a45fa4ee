// Stand-in for the Ideaworks (Marmalade) in-app purchase library (namespace Ideaworks.Extreme.Iap):
// Store_Button imports the namespace but calls nothing in it, so the namespace is all there is.
namespace Ideaworks.Extreme.Iap
{
}
