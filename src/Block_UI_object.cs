using UnityEngine;

//Класс служит для расчета и распределения прогресса анимации дочененных элементов интерфейса
public class Block_UI_object : MonoBehaviour {

    public VR_UI[] elemnts; //все элементы которые будут использовать общий прогресс
    private float[] delta_elements; //отдельный дельта-расклад для каждого элемента
    private float[] min_elements; //минимум для каждого по отдельности
    //Примечание  min/delta elements работает таким образом что даже когда 1 элемент достиг 1 , 2/3/4 и далее менее - отстают
    bool Work;
    private float l_pro;
    private void Awake() {
        // Each element gets an equal share; with 4 elements l_pro is 0.25.
        l_pro = 1f / elemnts.Length; //количество элементов - процент от большего для меньших
        delta_elements = new float[elemnts.Length];
        min_elements = new float[elemnts.Length];
        for (int i = 0; i < delta_elements.Length; i++) {
            //x=aot - минимальное значение при котором прогресс будет ноль
            min_elements[i] = Mathf.Clamp01((l_pro * i - l_pro));
            //y=bx Значение для пересчета остальных больших
            delta_elements[i] = 1f / (Mathf.Clamp01(l_pro * i + l_pro) - min_elements[i]);
        }
    }


    //состяние занятости работы , что бы не запускать прогрес несколько раз от владельца этих элементов
    public bool work {
        get { return Work; }
        set { Work = value; }
    }
    public bool Interactive {
        set {
            for (int i = 0; i < elemnts.Length; i++) {
                elemnts[i].Interactive = value;
            }
        }
    }
    //Включение или выключение всех элементов под собой
    public void SetActive(bool val) {
        for (int i = 0; i < elemnts.Length; i++) {
            elemnts[i].gameObject.SetActive(val);
        }
    }
    //получает нормализованный процент без повторного запуска корутины в дочерних элементах
    public void Progress(float val) {
        for (int i = 0; i < elemnts.Length; i++) {
            //s = (v-min)*delt  где  val = (0;1) , min - компенсация задержки , delt  -компенсация множителя из-за компенсации
            elemnts[i].Alpha = (val - min_elements[i]) * delta_elements[i];
        }
    }
}
