/*
 * Loads every pinata from the "Items"/"Pinata" data in Start and serves them at random or by id;
 * either getter loads them first if Start has not run.
 */
using System.Collections.Generic;
using LitJson;

public class PinataManager : Singleton<PinataManager>
{
	public bool ready = false;

	private System.Random rnd = new System.Random();
	private List<Pinata> pinatas = new List<Pinata>();

	private void Start()
	{
		JsonData pinatasData = DAO.GetAllFromCategoryName("Items", "Pinata");

		foreach (JsonData pinataData in pinatasData) {
			this.pinatas.Add(Pinata.Create(pinataData));
		}

		this.ready = true;
	}

	public bool IsReady()
	{
		return this.ready;
	}

	public Pinata GetOneRandom()
	{
		if (!this.IsReady()) {
			this.Start();
		}

		// Next's upper bound is exclusive, so any index from 0 to Count-1 can be chosen; an empty
		// list throws.
		return this.pinatas[this.rnd.Next(0, this.pinatas.Count)];
	}

	public Pinata GetOneById(string id)
	{
		if (!this.IsReady()) {
			this.Start();
		}

		foreach (Pinata pinata in this.pinatas) {
			if (pinata.id == id) {
				return pinata;
			}
		}

		return null;
	}
}
