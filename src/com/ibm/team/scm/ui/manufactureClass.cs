namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// The data context of a wizard page: it hands one value to the page's bindings.
	/// </summary>
	public class manufactureClass<T>
	{
		public manufactureClass(T value)
		{
			this.Value = value;
		}

		public T Value { get; private set; }
	}
}
