using UnityEngine;
//Класс служит для транс. UI внутри сцены обратной связи при успешной-не удачной покупке/успех. запись/установки
public class Label_UI : MonoBehaviour {
    public Gradient FailGradien; //градиент окраса отображаемого
    public Gradient SuccessGradien; //Градиент успеха
    private float tgr;  //0 - 1
    public UnityEngine.UI.Image LabelImage; //какой рисунок
    bool success;
    bool work;
    public float Speed_tgr = 2f; //скорость прогрессии градиента до 1

    //провал
    public void Fail_Click() {
        success = false;
        // Restarting resets progress, so a new result cuts off the previous flash.
        tgr = 0f;
        work = true;
    }
    //удача
    public void Success_Click() {
        success = true;
        tgr = 0f;
        work = true;

    }
    //выставление окраса
    private void Update() {
        if (!work) {
            return;
        }
        // The final colour set is for a value just above 1, which Gradient.Evaluate treats as the
        // end colour.
        if (tgr > 1f) {//конец
            tgr = 0f;
            work = false;
        } else {
            tgr += Speed_tgr * Time.deltaTime;
        }
        LabelImage.color = success ? SuccessGradien.Evaluate(tgr) : FailGradien.Evaluate(tgr);
    }
}
