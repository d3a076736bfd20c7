namespace Utils
{
	/// <summary>
	/// Потоко-независимый синглтон-базовый класс для абстрактных классов
	/// </summary>
	/// <typeparam name="T">Тип синглтона</typeparam>
	public abstract class AbstractSingleton<T> where T : AbstractSingleton<T>, new()
	{
		/// <summary>
		/// Единственный экземпляр
		/// </summary>
		private static readonly T instance = new T();

		protected AbstractSingleton()
		{
		}

		/// <summary>
		/// Предоставляет статических ссылок на экземпляры
		/// </summary>
		public static T Instance
		{
			get { return instance; }
		}
	}
}
