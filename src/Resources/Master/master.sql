-- Master data: one table for each master ModelData class, a few rows each. Dates are local time.
CREATE TABLE card (id INTEGER PRIMARY KEY, card_id TEXT, card_image_id TEXT, card_bg_id TEXT DEFAULT 'bg_01',
  silhouette_color TEXT DEFAULT '0xffffff', image_id TEXT, name TEXT, rich_name TEXT, rich_ruby TEXT DEFAULT '',
  pack_group_id TEXT DEFAULT 'pack_001', race INTEGER, element INTEGER, sort_number INTEGER, sell_group TEXT DEFAULT 'normal',
  rarity INTEGER, level INTEGER, power INTEGER, reach INTEGER, atk_count INTEGER DEFAULT 1, skill_id INTEGER DEFAULT 0,
  anima_skill TEXT DEFAULT '', anima_timing TEXT DEFAULT '', anima_desc TEXT DEFAULT '', gimmic_skill TEXT DEFAULT '',
  gimmic_timing TEXT DEFAULT '', gimmic_desc TEXT DEFAULT '', is_price INTEGER DEFAULT 0, card_limit INTEGER DEFAULT 3,
  available INTEGER DEFAULT 1, maintenance INTEGER DEFAULT 0, description TEXT DEFAULT '', ef_id INTEGER DEFAULT 0);
INSERT INTO card (id, card_id, name, race, element, sort_number, rarity, level, power, reach) VALUES
  (1, 'card_001', 'サラマンダー', 1, 1, 10, 1, 1, 300, 1), (2, 'card_002', 'フレイムナイト', 1, 1, 20, 2, 2, 500, 1),
  (3, 'card_003', '紅蓮の竜', 2, 1, 30, 4, 4, 1200, 2), (4, 'card_004', 'ウンディーネ', 1, 2, 40, 1, 1, 280, 1),
  (5, 'card_005', 'アクアガード', 3, 2, 50, 2, 2, 450, 1), (6, 'card_006', '深海の女王', 2, 2, 60, 3, 3, 800, 2),
  (7, 'card_007', 'ゴーレム', 3, 3, 70, 1, 2, 500, 1), (8, 'card_008', 'ロックドラゴン', 2, 3, 80, 3, 3, 900, 1),
  (9, 'card_009', '大地の巨人', 3, 3, 90, 4, 4, 1300, 1), (10, 'card_010', 'シルフ', 1, 4, 100, 1, 0, 150, 2),
  (11, 'card_011', 'ウインドホーク', 2, 4, 110, 2, 1, 350, 2), (12, 'card_012', '嵐の王', 3, 4, 120, 4, 4, 1100, 3),
  (13, 'card_013', 'スターフェアリー', 1, 5, 130, 1, 0, 200, 1), (14, 'card_014', '星詠みの巫女', 1, 5, 140, 3, 2, 600, 2),
  (15, 'card_015', '流星の騎士', 3, 5, 150, 2, 3, 750, 1), (16, 'card_016', 'シャドウキャット', 2, 6, 160, 1, 1, 320, 1),
  (17, 'card_017', 'O''ランタン', 2, 6, 170, 2, 2, 480, 1), (18, 'card_018', '影の魔王', 3, 6, 180, 4, 4, 1400, 2),
  (19, 'card_019', '炎の小鬼', 2, 1, 190, 1, 0, 180, 1), (20, 'card_020', '水の精霊', 1, 2, 200, 2, 3, 700, 2),
  (21, 'card_021', '森の番人', 3, 3, 210, 2, 1, 380, 1), (22, 'card_022', '旋風の剣士', 3, 4, 220, 3, 2, 620, 1),
  (23, 'card_023', '光の天使', 1, 5, 230, 4, 3, 1000, 2), (24, 'card_024', '闇の騎士', 3, 6, 240, 3, 3, 850, 1);
UPDATE card SET card_image_id = card_id, image_id = card_id, rich_name = name, description = name || 'のカード。';
UPDATE card SET anima_skill = 'anima_001', anima_timing = '登場時', anima_desc = '相手のカード1枚に300ダメージ' WHERE card_id IN ('card_003', 'card_018');
UPDATE card SET gimmic_skill = 'gimmick_001', gimmic_timing = 'ターン開始時', gimmic_desc = '自分のHPを200回復' WHERE card_id IN ('card_006', 'card_014');
UPDATE card SET sell_group = 'limited', is_price = 1 WHERE card_id = 'card_012';
UPDATE card SET maintenance = 1 WHERE card_id = 'card_023';
UPDATE card SET available = 0 WHERE card_id = 'card_024';

CREATE TABLE anima_skill (skill_id TEXT PRIMARY KEY, xml_id TEXT, param TEXT);
INSERT INTO anima_skill VALUES ('anima_001', 'Damage', '300'), ('anima_002', 'Heal', '200');
CREATE TABLE gimmick_skill (skill_id TEXT PRIMARY KEY, xml_id TEXT, param TEXT, auto_flag INTEGER, seal_flag INTEGER, select_flag INTEGER);
INSERT INTO gimmick_skill VALUES ('gimmick_001', 'Heal', '200', 1, 0, 0), ('gimmick_002', 'PowerUp', '100', 0, 0, 1);

CREATE TABLE sell_group (sell_group TEXT, rarity INTEGER, name TEXT, price INTEGER, ether INTEGER, craft INTEGER);
INSERT INTO sell_group VALUES ('normal', 1, 'ノーマル', 10, 5, 30), ('normal', 2, 'レア', 50, 20, 100),
  ('normal', 3, 'スーパーレア', 200, 80, 400), ('normal', 4, 'ウルトラレア', 500, 300, 1500), ('limited', 4, '限定', 0, 0, 0);
CREATE TABLE card_alchemy (recipe_id INTEGER PRIMARY KEY, evolve_card_id TEXT, gold INTEGER, material_id1 TEXT, material_amount1 INTEGER,
  material_id2 TEXT, material_amount2 INTEGER, material_id3 TEXT, material_amount3 INTEGER, material_id4 TEXT, material_amount4 INTEGER);
INSERT INTO card_alchemy VALUES (1, 'card_003', 1000, 'card_002', 2, 'item_001', 1, '', 0, '', 0),
  (2, 'card_009', 1500, 'card_008', 1, 'card_007', 2, 'item_002', 1, '', 0), (3, 'card_018', 2000, 'card_017', 2, 'card_016', 1, '', 0, '', 0);

CREATE TABLE pack (pack_id TEXT PRIMARY KEY, name TEXT, price INTEGER, half_price INTEGER, box_price INTEGER, amount TEXT,
  image TEXT, url_detail TEXT, flag INTEGER, description TEXT);
INSERT INTO pack VALUES ('pack_001', 'スターターパック', 100, 50, 1000, '5', 'pack_001', '', 0, '全属性のカードを収録したパック。'),
  ('pack_002', 'エレメンタルパック', 150, 75, 1500, '5', 'pack_002', '', 1, '強力なレアカードが出やすいパック。'),
  ('pack_003', '旧パック', 100, 50, 1000, '5', 'pack_003', '', 0, '販売を終了したパック。');
CREATE TABLE pack_schedule (start_at TEXT, end_at TEXT, name TEXT, pack_id TEXT);
INSERT INTO pack_schedule VALUES ('2020-01-01 00:00:00', '2099-12-31 23:59:59', 'スターターパック', 'pack_001'),
  ('2020-01-01 00:00:00', '2099-12-31 23:59:59', 'エレメンタルパック', 'pack_002'), ('2020-01-01 00:00:00', '2020-12-31 23:59:59', '旧パック', 'pack_003');
CREATE TABLE shop (purchase_id TEXT PRIMARY KEY, name TEXT, price INTEGER, gem_payment INTEGER, gem_free INTEGER);
INSERT INTO shop VALUES ('gem_001', 'ジェム60個', 120, 60, 0), ('gem_002', 'ジェム300個', 490, 250, 50), ('gem_003', 'ジェム1200個', 1960, 1000, 200);
CREATE TABLE item (item_id TEXT PRIMARY KEY, name TEXT, description TEXT);
INSERT INTO item VALUES ('item_001', '進化の石', 'カードの進化に使う石。'), ('item_002', '竜の鱗', '竜のカードの進化に使う。'),
  ('item_003', 'パックチケット', 'パックを1回引ける。');
CREATE TABLE costume_item (item_id TEXT PRIMARY KEY, target TEXT, name TEXT, partner_image_id TEXT);
INSERT INTO costume_item VALUES ('costume_001', 'partner_001', '制服', '001'), ('costume_002', 'partner_001', '私服', '002'),
  ('costume_003', 'partner_002', '制服', '001');
CREATE TABLE title (title_id TEXT PRIMARY KEY, title TEXT);
INSERT INTO title VALUES ('title_001', '駆け出し'), ('title_002', '熟練者'), ('title_003', '伝説の決闘者');
CREATE TABLE display_category (category_name TEXT, category_id TEXT, display_name TEXT);
INSERT INTO display_category VALUES ('card', '1', 'カード'), ('item', '2', 'アイテム'), ('costume', '3', '衣装');
CREATE TABLE reward_category (id INTEGER PRIMARY KEY, name TEXT, disp_name TEXT);
INSERT INTO reward_category VALUES (1, 'gold', 'ゴールド'), (2, 'ether', 'Bメタル'), (3, 'gem', 'ジェム'), (4, 'gem_free', '無償ジェム'),
  (5, 'gem_payment', '有償ジェム'), (6, 'medal', 'メダル'), (7, 'ticket', 'パックチケット');
CREATE TABLE gold_type (id INTEGER PRIMARY KEY, name TEXT, amount INTEGER, image_path TEXT, description TEXT);
INSERT INTO gold_type VALUES (1, '銅貨', 10, 'drop_gold_01', '少しのゴールド'), (2, '銀貨', 50, 'drop_gold_02', 'ゴールド'),
  (3, '金貨', 100, 'drop_gold_03', 'たくさんのゴールド');
CREATE TABLE multi_bgm (id INTEGER PRIMARY KEY, battle_bgm TEXT, multi_convenient_bgm TEXT, multi_disfavour_bgm TEXT);
INSERT INTO multi_bgm VALUES (1, 'BGM_03', 'BGM_13', 'BGM_15'), (2, 'BGM_02', 'BGM_11', 'BGM_15');

CREATE TABLE tips (title TEXT PRIMARY KEY, description TEXT);
INSERT INTO tips VALUES ('属性', 'カードには火・水・地・風・星・影の6つの属性があります。'),
  ('デッキ', 'デッキは20枚のカードで組みます。エースカードはデッキ画面で変えられます。'),
  ('進化', '素材とゴールドを集めるとカードを進化させられます。'), ('相方', '相方のメダルを集めて報酬と交換しましょう。');
CREATE TABLE message_table (id INTEGER PRIMARY KEY, window_id TEXT, title TEXT, message TEXT);
INSERT INTO message_table (window_id, title, message) VALUES
  ('1_3_2', '受取完了', 'プレゼントを受け取りました。'), ('1_5_1', '対戦相手検索', '対戦相手を探しています…'),
  ('1_5_2', '接続失敗', '対戦相手が見つかりませんでした。'), ('1_5_4', 'ルームマッチ', 'ルームIDを入力してください。'),
  ('1_5_5', 'ランクマッチ', '現在開催中のランクマッチはありません。'), ('2_1_2_4', 'デッキ編集', 'デッキの変更を破棄しますか？'),
  ('2_1_3_2', '整備中', '整備中のカードがデッキに入っているため対戦できません。'), ('2_1_4_1', 'デッキ名', 'デッキ名を入力してください。'),
  ('2_1_4_2', 'デッキ名', 'デッキ名を変更できませんでした。'), ('2_2_1_1', 'カード売却', '売却するカードを選んでください。'),
  ('2_2_1_2', 'カード売却', '選んだカードを売却しますか？'), ('2_2_1_3', 'カード売却', 'カードを売却しました。'), ('2_3_1', 'カード進化', '素材が足りません。'),
  ('2_3_2', 'カード進化', 'カードを進化させますか？'), ('2_3_3', 'カード進化', 'カードが進化しました。'),
  ('2_3_4', 'カード進化', 'ゴールドが足りません。'), ('2_3_5', 'カード進化', '進化できるカードがありません。'),
  ('2_4_1_1', 'Bメタル変換', '変換するカードを選んでください。'), ('2_4_1_2', 'Bメタル変換', '選んだカードをBメタルに変換しますか？'),
  ('2_4_1_3', 'Bメタル変換', 'Bメタルに変換しました。'), ('2_4_2', 'Bメタル変換', '一度に変換できるのは5枚までです。'),
  ('2_5_1', 'カード作成', '作成するカードを選んでください。'), ('2_5_2', 'カード作成', '選んだカードを作成しますか？'),
  ('2_5_3', 'カード作成', 'Bメタルが足りません。'), ('2_5_4', 'カード作成', 'カードを作成しました。'),
  ('3_0', '年齢確認', '年齢を選んでください。'), ('3_1_1', '購入', '購入処理を再開しています…'),
  ('3_1_2', '購入', '購入が完了しました。'), ('3_1_3', '購入', '購入できませんでした。'), ('3_2_1', '購入', '現在購入できません。'),
  ('5_1_1', 'ID検索', 'プレイヤーIDは9桁で入力してください。'), ('5_1_2', 'ID検索', 'プレイヤーが見つかりません。'),
  ('5_2', '相互フォロー', '相互フォローしているプレイヤーはいません。'), ('5_3', 'フォロー', 'フォローしているプレイヤーはいません。'),
  ('5_4', 'フォロワー', 'フォロワーはいません。'), ('5_4_1_3', 'ID検索', 'すでにフォローしているプレイヤーです。'),
  ('6_8_1_1', '引継ぎコード発行', '機種変更のための引継ぎコードを発行します。'),
  ('6_8_1_2', '引継ぎコード', '新しい端末でプレイヤーIDと引継ぎコードを入力してください。'),
  ('8_2_2', 'ギブアップしますか？', '敗北となりドロップアイテムを' || char(10) || '手に入れることはできません。'),
  ('8_2_3', 'ターンエンド確認', 'まだ行動可能ですが、' || char(10) || 'ターンエンドしますか？'), ('8_2_8', '通信エラー', '通信が切断されました。');
CREATE TABLE define (id INTEGER PRIMARY KEY, name TEXT, data TEXT);
INSERT INTO define (name, data) VALUES ('login_border_hours', '4'), ('offical_web_site', 'https://example.com/'),
  ('offical_wiki_web_site', 'https://example.com/wiki/'), ('multi_bgm_ids', '1,2');
CREATE TABLE banner_schedule (start_at TEXT, end_at TEXT, open_hour TEXT, cool_time TEXT, banner_img TEXT, priority INTEGER);
INSERT INTO banner_schedule VALUES ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '', '', 'banner_event_01', 10),
  ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '', '', 'banner_pack_01', 5), ('2020-01-01 00:00:00', '2020-12-31 23:59:59', '', '', 'banner_old', 99);

CREATE TABLE normal_mission (mission_id TEXT PRIMARY KEY, description TEXT, link_window TEXT, reward_id TEXT, reward_amount INTEGER);
INSERT INTO normal_mission VALUES ('normal_001', 'クエストを1回クリアしよう', 'MatchQuestWindow', 'gold', 500),
  ('normal_002', 'デッキを編集しよう', 'CardDeckMenuWindow', 'gem_free', 10), ('normal_003', 'パックを引こう', 'PackWindow', 'item_003', 1);
CREATE TABLE achieve_mission (mission_id TEXT PRIMARY KEY, description TEXT, link_window TEXT, reward_id TEXT, reward_amount INTEGER,
  priority INTEGER, open_mission TEXT, forced_order INTEGER);
INSERT INTO achieve_mission VALUES ('achieve_001', 'クエストに挑戦しよう', 'MatchQuestWindow', 'gem_free', 50, 1, '', 1),
  ('achieve_002', 'カードを進化させよう', 'CardAlchemyWindow', 'gold', 1000, 2, 'achieve_001', 2),
  ('achieve_003', 'フレンドをフォローしよう', 'FriendWindow', 'ether', 100, 3, '', 0);
CREATE TABLE event_mission (mission_id TEXT PRIMARY KEY, description TEXT, link_window TEXT, reward_id TEXT, reward_amount INTEGER,
  priority INTEGER, open_mission TEXT, start_at TEXT, end_at TEXT);
INSERT INTO event_mission VALUES ('event_001', 'イベントクエストを3回クリアしよう', 'MatchQuestWindow', 'medal', 10, 1, '', '2020-01-01 00:00:00', '2099-12-31 23:59:59'),
  ('event_002', 'イベントクエストを10回クリアしよう', 'MatchQuestWindow', 'gem_free', 30, 2, 'event_001', NULL, NULL);
CREATE TABLE exception_mission (mission_id TEXT PRIMARY KEY, flag_name TEXT);
INSERT INTO exception_mission VALUES ('normal_002', 'deck_change_flag'), ('normal_003', 'card_sell_flag');

CREATE TABLE user_rank (rank INTEGER PRIMARY KEY, total_exp INTEGER, max_deck_num INTEGER, max_follow_num INTEGER);
INSERT INTO user_rank VALUES (1, 0, 3, 20), (2, 100, 3, 20), (3, 250, 4, 25), (4, 450, 4, 25), (5, 700, 5, 30),
  (6, 1000, 5, 30), (7, 1400, 6, 40), (8, 1900, 6, 40), (9, 2500, 8, 50), (10, 3200, 10, 50);
CREATE TABLE battle_rank (group_id INTEGER, rank INTEGER, rank_group INTEGER, name TEXT, need_point INTEGER);
INSERT INTO battle_rank VALUES (0, 1, 1, 'ビギナー', 0), (0, 2, 1, 'ブロンズ', 100), (0, 3, 2, 'シルバー', 300),
  (0, 4, 2, 'ゴールド', 600), (0, 5, 3, 'プラチナ', 1000), (0, 6, 3, 'マスター', 1500);
CREATE TABLE battle_point_reward (reward_id TEXT PRIMARY KEY, group_id INTEGER, point INTEGER, name TEXT, item_id TEXT, item_amount INTEGER);
INSERT INTO battle_point_reward VALUES ('rp_001', 1, 100, 'ゴールド1000', 'gold', 1000), ('rp_002', 1, 300, 'ジェム50個', 'gem_free', 50),
  ('rp_003', 1, 600, 'パックチケット', 'item_003', 1), ('rp_101', 2, 100, 'ゴールド500', 'gold', 500), ('rp_102', 2, 300, 'ジェム30個', 'gem_free', 30);
CREATE TABLE rank_match_schedule (start_at TEXT, end_at TEXT, rank_match_id TEXT PRIMARY KEY, open_index INTEGER,
  battle_rank_group_id INTEGER, reward_group_id INTEGER);
INSERT INTO rank_match_schedule VALUES ('2020-01-01 00:00:00', '2020-12-31 23:59:59', 'rank_001', 1, 0, 2),
  ('2021-01-01 00:00:00', '2099-12-31 23:59:59', 'rank_002', 2, 0, 1);

CREATE TABLE quest_difficult (difficult_id INTEGER PRIMARY KEY, difficult TEXT, hp INTEGER, enemy_hp INTEGER, ai_pattern TEXT,
  limit_turn INTEGER, continue_flag INTEGER, speed_clear_turn INTEGER, play_mode INTEGER, convenient_hp INTEGER, convenient_bgm TEXT,
  disfavour_hp INTEGER, disfavour_bgm TEXT);
INSERT INTO quest_difficult VALUES (1, 'かんたん', 4000, 1000, 'easy', 30, 1, 10, 0, 4500, 'BGM_13', 3500, 'BGM_15'),
  (2, 'ふつう', 4000, 4000, 'normal', 30, 1, 12, 0, 4500, 'BGM_13', 3500, 'BGM_15'),
  (3, 'むずかしい', 4000, 6000, 'hard', 30, 0, 15, 0, 4500, 'BGM_13', 3500, 'BGM_15');
CREATE TABLE quest_cpu (cpu_id TEXT PRIMARY KEY, name TEXT, image TEXT, voice TEXT);
INSERT INTO quest_cpu VALUES ('cpu_001', '見習い決闘者', 'cpu_001', '02_Cpu'), ('cpu_002', '炎の使い手', 'cpu_002', '03_Cpu');
CREATE TABLE quest_deck (id INTEGER PRIMARY KEY, deck_id TEXT, leader_card TEXT, card1 TEXT, card2 TEXT, card3 TEXT, card4 TEXT,
  card5 TEXT, card6 TEXT, card7 TEXT, card8 TEXT, card9 TEXT, card10 TEXT, card11 TEXT, card12 TEXT, card13 TEXT, card14 TEXT,
  card15 TEXT, card16 TEXT, card17 TEXT, card18 TEXT, card19 TEXT, card20 TEXT);
INSERT INTO quest_deck VALUES (1, 'deck_user_001', 'card_002', 'card_001', 'card_001', 'card_002', 'card_002', 'card_004', 'card_004',
  'card_005', 'card_005', 'card_007', 'card_007', 'card_010', 'card_010', 'card_011', 'card_013', 'card_013', 'card_015', 'card_016',
  'card_016', 'card_019', 'card_021'),
  (2, 'deck_enemy_001', 'card_003', 'card_001', 'card_001', 'card_001', 'card_002', 'card_002', 'card_002', 'card_003', 'card_019',
  'card_019', 'card_019', 'card_007', 'card_007', 'card_008', 'card_010', 'card_010', 'card_011', 'card_016', 'card_016', 'card_017', 'card_017');
INSERT INTO quest_deck (deck_id, leader_card, card1, card2) VALUES ('deck_tutorial_user', 'card_002', 'card_002', 'card_001'),
  ('deck_tutorial_enemy', 'card_001', 'card_001', 'card_004');
CREATE TABLE story_quest (quest_id TEXT PRIMARY KEY, chapter_id INTEGER, quest_no TEXT, name TEXT, sort_number INTEGER,
  difficult_id INTEGER, user_deck_id TEXT, enemy_deck_id TEXT, cpu_id TEXT, cpu_costume TEXT, start_adv TEXT, end_adv TEXT,
  open_quest TEXT, battle_bg TEXT, battle_bgm TEXT, first_clear_reward TEXT, first_clear_amount INTEGER, main_reward TEXT,
  user_shuffle INTEGER, enemy_shuffle INTEGER);
INSERT INTO story_quest VALUES ('1', 1, '1-1', '旅立ちの朝', 1, 1, '', 'deck_enemy_001', 'cpu_001', '001', 'adv_001', '', '',
  'bg_001', 'BGM_02', 'gem_free', 10, 'gold', 1, 1),
  ('2', 1, '1-2', '炎の試練', 2, 2, '', 'deck_enemy_001', 'cpu_002', '001', '', 'adv_002', '1', 'bg_002', 'BGM_03', 'card_003', 1, 'gold', 1, 1);
CREATE TABLE partner_quest AS SELECT *, '' AS partner_group FROM story_quest WHERE 0;
INSERT INTO partner_quest VALUES ('partner_q_001', 1, 'P-1', '相方との特訓', 1, 1, '', 'deck_enemy_001', 'cpu_001', '001', '', '', '', 'bg_003',
  'BGM_02', 'medal', 5, 'gold', 1, 1, 'partner_001'), ('partner_q_002', 1, 'P-2', '相方の秘密', 2, 2, '', 'deck_enemy_001', 'cpu_002', '001',
  '', '', 'partner_q_001', 'bg_003', 'BGM_03', 'costume_002', 1, 'gold', 1, 1, 'partner_001');
CREATE TABLE scenario_quest AS SELECT *, '' AS partner_id FROM story_quest WHERE 0;
INSERT INTO scenario_quest VALUES ('scenario_001', 1, 'S-1', '出会い', 1, 1, 'deck_user_001', 'deck_enemy_001', 'cpu_001', '001', 'adv_101', '', '',
  'bg_001', 'BGM_02', '', 0, 'gold', 0, 1, 'partner_001'), ('scenario_002', 1, 'S-2', '約束', 2, 1, 'deck_user_001', 'deck_enemy_001', 'cpu_001',
  '001', 'adv_102', '', 'scenario_001', 'bg_001', 'BGM_02', 'title_002', 1, 'gold', 0, 1, 'partner_002');
CREATE TABLE event_quest AS SELECT * FROM story_quest WHERE 0;
INSERT INTO event_quest VALUES ('event_q_001', 1, 'E-1', '収穫祭の決闘', 1, 2, '', 'deck_enemy_001', 'cpu_002', '001', '', '', '', 'bg_004', 'BGM_03',
  'item_001', 2, 'medal', 1, 1), ('event_q_002', 1, 'E-2', '収穫祭の王', 2, 3, '', 'deck_enemy_001', 'cpu_002', '001', '', '', 'event_q_001', 'bg_004',
  'BGM_11', 'card_009', 1, 'medal', 1, 1);
CREATE TABLE daily_quest AS SELECT * FROM story_quest WHERE 0;
INSERT INTO daily_quest VALUES ('daily_001', 1, 'D-1', 'ゴールド道場', 1, 1, '', 'deck_enemy_001', 'cpu_001', '001', '', '', '', 'bg_005', 'BGM_02',
  'gold', 1000, 'gold', 1, 1), ('daily_002', 1, 'D-2', '進化の石道場', 2, 2, '', 'deck_enemy_001', 'cpu_001', '001', '', '', '', 'bg_005', 'BGM_02',
  'item_001', 1, 'item_001', 1, 1);
CREATE TABLE ex_quest AS SELECT * FROM story_quest WHERE 0;
INSERT INTO ex_quest VALUES ('ex_001', 1, 'EX-1', '謎の挑戦者', 1, 3, '', 'deck_enemy_001', 'cpu_002', '001', '', '', '', 'bg_006', 'BGM_11',
  'title_003', 1, 'gem_free', 1, 1), ('ex_002', 1, 'EX-2', '影の挑戦者', 2, 3, '', 'deck_enemy_001', 'cpu_002', '001', '', '', 'ex_001', 'bg_006',
  'BGM_11', 'card_018', 1, 'gem_free', 1, 1);
CREATE TABLE event_quest_schedule (start_at TEXT, end_at TEXT, open_hour TEXT, cool_time TEXT, quest_id TEXT, banner_img TEXT);
INSERT INTO event_quest_schedule VALUES ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '', '', 'event_q_001', 'banner_event_01'),
  ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '', '', 'event_q_002', 'banner_event_02');
CREATE TABLE daily_quest_schedule (start_at TEXT, end_at TEXT, open_hour TEXT, cool_time TEXT, quest_id TEXT, banner_img TEXT);
INSERT INTO daily_quest_schedule VALUES ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '12-14', '', 'daily_001', 'banner_daily_01'),
  ('2020-01-01 00:00:00', '2099-12-31 23:59:59', '19-21', '', 'daily_002', 'banner_daily_02');

CREATE TABLE partner (partner_id TEXT PRIMARY KEY, name TEXT, default_costume_id TEXT, reward_group TEXT, medal_image TEXT,
  battle_voice_name TEXT, available_flag INTEGER, convenient TEXT, disfavour TEXT);
INSERT INTO partner VALUES ('partner_001', 'ミナト', '001', 'reward_001', 'medal_001', '01_Minato', 1, '005', '003'),
  ('partner_002', 'ヒカリ', '001', 'reward_002', 'medal_002', '02_Hikari', 1, '002', '006');
CREATE TABLE partner_reward (exchange_id TEXT PRIMARY KEY, group_id TEXT, line_id INTEGER, priority INTEGER, item_name TEXT, item_type TEXT,
  item_id TEXT, amount INTEGER, use_medal INTEGER, exchange_limit INTEGER, start_at TEXT, end_at TEXT);
INSERT INTO partner_reward VALUES ('exchange_001', 'reward_001', 1, 1, '私服', 'costume', 'costume_002', 1, 30, 1, NULL, NULL),
  ('exchange_002', 'reward_001', 2, 2, '進化の石', 'item', 'item_001', 1, 5, 10, '2020-01-01 00:00:00', NULL),
  ('exchange_003', 'reward_001', 3, 3, '限定カード', 'card', 'card_012', 1, 50, 1, '2020-01-01 00:00:00', '2020-12-31 23:59:59'),
  ('exchange_101', 'reward_002', 1, 1, 'パックチケット', 'item', 'item_003', 1, 10, 5, NULL, NULL);
