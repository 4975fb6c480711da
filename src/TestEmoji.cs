/*
 * At start, fills the label on this object with emoji interleaved with letters.
 */
using UnityEngine;

public class TestEmoji : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<UILabelBase>().text = "😀 e 😁 m 😂 o 😃 j 😄 i 😅   😆 t 😇 e 😈 s 👿 t 😉 . 😊 e ☺\uFE0F m 😋 o 😌 j 😍 i 😎   😏 t 😐 e 😑 s 😒 t 😓 . 😔 e 😕 m 😖 o 😗 j 😘 i 😙   😚 t 😛 e 😜 s 😝 t 😞 . 😟 e 😠 m 😡 o 😢 j 😣 i 😤   😥 t 😦 e 😧 s 😨 t 😩 . 😪 e 😫 m 😬 o 😭 j 😮 i 😯   😰 t 😱 e 😲 s 😳 t 😴 . 😵 e 😶 m 😷";
	}
}
