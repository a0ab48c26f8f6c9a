using System.Linq;
using UnityEngine;

public class randomtest : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        var random = new FilteredRandom<int>(new int[] {1, 2, 3}, 3) {
            PreventPattern = false,
        };

        int check = 50;
        var list = new System.Collections.Generic.List<int>();

        while (check-- > 0) {
            list.Add(random.GetNextRandom());
        }

        Debug.Log($"Picks {string.Join(",", list.Select(e => e.ToString()).ToArray())}");
    }

    // Update is called once per frame
    void Update() {
    }
}
