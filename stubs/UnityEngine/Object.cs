// Stand-in for UnityEngine.Object.
namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
	}
}
