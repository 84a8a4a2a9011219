#pragma warning disable 1591

namespace Torravio.Skladnik.Droid {
	
	
	/// <summary>Class containing all references to Android resources (colors, graphics, layouts, string translations, etc.).</summary>
	public partial class Resource {
		
		public partial class Style {
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
