/// <summary>
/// Game-context Entitas component linking an entity to a ViewController instance.
/// </summary>
[Game]
public class ViewComponent: Entitas.IComponent {

	public ViewController value;
}
